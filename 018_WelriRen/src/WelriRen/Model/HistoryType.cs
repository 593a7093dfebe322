/*
 * Kinds of history entries, each paired through attributes with a CssClass style name and a
 * CssIcon icon class.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WelriRen.Model
{
	public enum HistoryType
	{
		[CssClass("Success"), CssIcon("Fa-Regular Fa-Plus")]
		Created = 100,
		[CssClass("Warning"), CssIcon("Fa-Regular Fa-Gear")]
		Modify = 200,
		[CssClass("Danger"), CssIcon("Fa-Regular Fa-Trash")]
		Delete = 300,
		[CssClass("Default"), CssIcon("Fa-Regular Fa-Comment")]
		Comment = 400,
		/// <summary>
		/// PublicComment shares Comment's icon and differs from it only in its style class.
		/// </summary>
		[CssClass("Primary"), CssIcon("Fa-Regular Fa-Comment")]
		PublicComment = 450,
		[CssClass("Info"), CssIcon("Fa-Regular Fa-User")]
		Assigned = 500,
		[CssClass("Success"), CssIcon("Fa-Regular Fa-Clipboard-List")]
		StatusChanged = 600,
	}
}
