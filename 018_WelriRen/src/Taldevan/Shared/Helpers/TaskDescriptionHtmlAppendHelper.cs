/*
 * Builds HTML status blocks and splices them into an existing HTML description. Each Build method
 * returns a fragment with an HTML-encoded header, colored from a space- or substring-matched
 * status class. AppendBlock then inserts that fragment before the last closing body tag, or
 * appends it when there is none.
 */
using System;
using System.Linq;
using System.Net;

namespace Taldevan.Shared.Helpers
{
	public static class TaskDescriptionHtmlAppendHelper
	{
		/// <summary>
		/// A null or empty block returns html, with null turned into an empty string. An empty html
		/// returns the block. Example: "&lt;BODY&gt;a&lt;/BODY&gt;" plus "&lt;p&gt;b&lt;/p&gt;"
		/// gives "&lt;BODY&gt;a&lt;p&gt;b&lt;/p&gt;&lt;/BODY&gt;", because the tag search ignores
		/// case.
		/// </summary>
		public static string AppendBlock(string html, string block)
		{
			if (string.IsNullOrEmpty(block))
			{
				return html ?? string.Empty;
			}

			if (string.IsNullOrEmpty(html))
			{
				return block;
			}

			var bodyCloseIndex = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
			if (bodyCloseIndex >= 0)
			{
				return html.Insert(bodyCloseIndex, block);
			}

			return html + block;
		}

		public static string BuildLegacyWebStatusAppendBlock(
			string userFullName,
			string statusValue,
			string versionValue,
			DateTime timestamp,
			string comment,
			string statusClass)
		{
			var legacyColors = GetLegacyStatusColors(statusClass);
			var statusHeader = userFullName + " - Status " + statusValue + " -";
			if (!string.IsNullOrWhiteSpace(versionValue))
			{
				statusHeader += " Version " + versionValue + " -";
			}
			// "g" is the current culture's short date and time pattern, so the header text depends
			// on culture.
			statusHeader += string.Format(" ({0:g}):", timestamp);

			var encodedStatusHeader = WebUtility.HtmlEncode(statusHeader);
			// Encoding runs before the breaks are added, so the inserted <br/> tags stay markup.
			// CRLF is replaced first, so it yields one break and no stray carriage return.
			var encodedComment = WebUtility.HtmlEncode(comment ?? string.Empty)
				.Replace("\r\n", "<br/>")
				.Replace("\n", "<br/>");

			return "<p><br/><br/><br/><br/></p><p style=\"background-color:" + legacyColors.Background + "\"><strong>" +
			       encodedStatusHeader + "</strong><br/>" + encodedComment + "</p>";
		}

		public static string BuildBlazorStatusAppendBlock(
			string statusValue,
			string userFullName,
			DateTime timestamp,
			string statusClass,
			string changeDescriptionHtml)
		{
			var colors = GetBlazorStatusColors(statusClass);
			var statusHeader =
				$"  -  -  -  -  {timestamp:dd.MM.yyyy HH:mm:ss}    -    Neuer Status {statusValue}    -    {userFullName}  -  -  -  -  ";

			var html =
				$"<p><br/></p><p style=\"background-color:{colors.Background};color:{colors.Foreground}\"><strong>{WebUtility.HtmlEncode(statusHeader)}</strong></p>";

			if (!string.IsNullOrWhiteSpace(changeDescriptionHtml))
			{
				// Added unchanged, so it must already be HTML.
				html += changeDescriptionHtml;
			}

			return html;
		}

		private static (string Background, string Foreground) GetLegacyStatusColors(string statusClass)
		{
			var normalized = statusClass?.ToLowerInvariant() ?? string.Empty;
			// Substring match, so "btn-success" counts; success wins when both words appear.
			if (normalized.Contains("success"))
			{
				return ("lawngreen", "black");
			}

			if (normalized.Contains("error"))
			{
				return ("lightcoral", "black");
			}

			return ("lightblue", "black");
		}

		private static (string Background, string Foreground) GetBlazorStatusColors(string statusClass)
		{
			// Only whole space-separated tokens match: "badge success" gives green on white, but
			// "btn-success" falls through to transparent. Success outranks warning, which outranks
			// danger.
			var tags = statusClass?.ToLowerInvariant().Split(' ') ?? Array.Empty<string>();

			if (tags.Contains("success"))
			{
				return ("green", "white");
			}

			if (tags.Contains("warning"))
			{
				return ("orange", "black");
			}

			if (tags.Contains("danger"))
			{
				return ("red", "white");
			}

			return ("transparent", "black");
		}
	}
}
