/*
 * Turns one Markdown help page into a standalone HTML page. RenderDocument converts the Markdown
 * with Markdig, then edits the resulting HTML string with two regex passes. The first pass points
 * links at the generated .html pages instead of the .md sources. The second turns mermaid code
 * blocks into elements that the mermaid.min.js script, loaded at the end of the page, can draw. An
 * optional back link to the introduction page is put in front of the body, and the result is
 * wrapped in a full page with inline light and dark styles.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Markdig;

namespace NormeRex.G3.Trolley.Services.Help;

public static partial class HelpHtmlRenderer
{
    /// <summary>
    /// HelpSitePublisher also uses this name to build its introduction URL. It has to match the
    /// file that the publisher writes for introduction.md, which is the base name plus ".html".
    /// </summary>
    internal const string IntroductionHtmlFileName = "introduction.html";

    /// <summary>
    /// The pipeline is built once and shared by every render. UseAutoIdentifiers gives headings id
    /// attributes, so "#fragment" parts kept by RewriteMarkdownLinks can land on a heading.
    /// </summary>
    private static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder()
        .UseAdvancedExtensions()
        .UseAutoIdentifiers()
        .Build();

    public static string RenderDocument(string markdown, string pageTitle, bool includeBackToIntroduction = false)
    {
        var body = Markdig.Markdown.ToHtml(markdown, Pipeline);
        body = RewriteMarkdownLinks(body);
        body = ConvertMermaidFences(body);
        if (includeBackToIntroduction)
        {
            // The back link is placed inside the body, ahead of the page content, so it is the
            // first thing shown once the page is wrapped.
            body = "<nav class=\"help-back\"><a href=\"" + IntroductionHtmlFileName + "\">Back</a></nav>" + body;
        }

        return WrapDocument(body, pageTitle);
    }

    internal static string RewriteMarkdownLinks(string html)
    {
        return MarkdownLinkRegex().Replace(html, match =>
        {
            var href = match.Groups[1].Value;
            var fragmentIndex = href.IndexOf('#');
            var pathPart = fragmentIndex >= 0 ? href[..fragmentIndex] : href;
            var fragment = fragmentIndex >= 0 ? href[fragmentIndex..] : string.Empty;

            if (!pathPart.EndsWith(".md", StringComparison.OrdinalIgnoreCase))
            {
                return match.Value;
            }

            // Only the extension changes, and any folder prefix stays: "guide/a.md" becomes
            // "guide/a.html".
            var rewritten = Path.ChangeExtension(pathPart, ".html");
            return "href=\"" + rewritten + fragment + "\"";
        });
    }

    /// <summary>
    /// Markdig renders a ```mermaid fence as &lt;pre&gt;&lt;code class="language-mermaid"&gt;. The
    /// regex matches lazily across lines, so each block's content ends at its own first
    /// &lt;/code&gt;&lt;/pre&gt;.
    /// </summary>
    internal static string ConvertMermaidFences(string html)
    {
        return MermaidPreRegex().Replace(html, match =>
        {
            var inner = match.Groups[1].Value;
            // Markdig HTML-encodes code, so arrows like "-->" would reach mermaid as "--&gt;"
            // without decoding.
            inner = WebUtility.HtmlDecode(inner);
            // The "mermaid" class on a pre element is what the mermaid script looks for by default
            // when it renders diagrams.
            return "<pre class=\"mermaid\">" + inner + "</pre>";
        });
    }

    /// <summary>
    /// Only the title is HTML-encoded, and the body is inserted as-is. In the $$ raw string, a
    /// single brace is literal CSS and {{ }} marks an interpolation.
    /// </summary>
    private static string WrapDocument(string body, string pageTitle)
    {
        var encodedTitle = WebUtility.HtmlEncode(pageTitle);
        return $$"""
            <!DOCTYPE html>
            <html lang="en">
            <head>
              <meta charset="utf-8" />
              <meta name="viewport" content="width=device-width, initial-scale=1" />
              <title>{{encodedTitle}}</title>
              <style>
                :root {
                  color-scheme: light dark;
                  --text: #1a1a1a;
                  --muted: #444;
                  --border: #ccc;
                  --code-bg: #f4f4f4;
                  --table-stripe: #f9f9f9;
                }
                @media (prefers-color-scheme: dark) {
                  :root {
                    --text: #e8e8e8;
                    --muted: #b0b0b0;
                    --border: #444;
                    --code-bg: #2a2a2a;
                    --table-stripe: #252525;
                  }
                }
                body {
                  font-family: "Segoe UI", system-ui, sans-serif;
                  line-height: 1.55;
                  max-width: 52rem;
                  margin: 0 auto;
                  padding: 1.25rem 1.5rem 2rem;
                  color: var(--text);
                }
                img { max-width: 100%; height: auto; }
                table {
                  border-collapse: collapse;
                  width: 100%;
                  margin: 1rem 0;
                }
                th, td {
                  border: 1px solid var(--border);
                  padding: 0.4rem 0.6rem;
                  text-align: left;
                  vertical-align: top;
                }
                th { background: var(--table-stripe); }
                tr:nth-child(even) td { background: var(--table-stripe); }
                code {
                  font-family: Consolas, "Cascadia Mono", monospace;
                  font-size: 0.92em;
                  background: var(--code-bg);
                  padding: 0.1em 0.35em;
                  border-radius: 3px;
                }
                pre code {
                  display: block;
                  padding: 0.75rem;
                  overflow-x: auto;
                }
                pre.mermaid {
                  background: transparent;
                  padding: 0.5rem 0;
                }
                a { color: #0067c0; }
                @media (prefers-color-scheme: dark) {
                  a { color: #6cb4ff; }
                }
                h1, h2, h3 { line-height: 1.25; }
                p, ul, ol { margin: 0.75rem 0; }
                nav.help-back {
                  margin: 0 0 1rem;
                  padding-bottom: 0.75rem;
                  border-bottom: 1px solid var(--border);
                }
                nav.help-back a { text-decoration: none; }
                nav.help-back a:hover { text-decoration: underline; }
              </style>
            </head>
            <body>
            {{body}}
            <script src="mermaid.min.js"></script>
            </body>
            </html>
            """;
    }

    /// <summary>
    /// The capture is the quoted value, which must be non-empty and in double quotes. Single-quoted
    /// or unquoted hrefs are not matched.
    /// </summary>
    [GeneratedRegex(@"href=""([^""]+)""", RegexOptions.IgnoreCase)]
    private static partial Regex MarkdownLinkRegex();

    /// <summary>
    /// Matches are case-insensitive. Singleline lets '.' cross line breaks in multi-line diagrams.
    /// </summary>
    [GeneratedRegex(@"<pre><code class=""language-mermaid""[^>]*>(.*?)</code></pre>", RegexOptions.Singleline | RegexOptions.IgnoreCase)]
    private static partial Regex MermaidPreRegex();
}
