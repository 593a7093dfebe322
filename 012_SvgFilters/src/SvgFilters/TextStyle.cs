/*
 * Stores text content, anchor, direction and baseline strings, each guarded by its own priority. A
 * setter trims and stores its value only when the incoming priority is at least the stored one, so
 * among equal priorities the last call wins. Nothing here interprets the values.
 */
using System;

namespace SvgFilters{
	internal struct TextStyle{
		private ValueParser.Priority textPriority, anchorPriority, directionPriority, baselinePriority;
		private string text, anchor, direction, baseline;

		/// <summary>
		/// The initial text is kept untrimmed, and all four priorities start at zero.
		/// </summary>
		internal TextStyle(string value){
			textPriority=anchorPriority=directionPriority=baselinePriority=0;
			text=value;
			anchor="start";
			direction="auto";
			baseline="baseline";
		}
		internal string Text{
			get{
				return text;
			}
		}
		internal void SetText(string value, ValueParser.Priority priority){
			if(priority>=textPriority){
				textPriority=priority;
				text=value.Trim();
			}
		}
		internal string Anchor{
			get{
				return anchor;
			}
		}
		internal void SetAnchor(string value, ValueParser.Priority priority){
			if(priority>=anchorPriority){
				anchorPriority=priority;
				anchor=value.Trim();
			}
		}
		internal string Direction{
			get{
				return direction;
			}
		}
		internal void SetDirection(string value, ValueParser.Priority priority){
			if(priority>=directionPriority){
				directionPriority=priority;
				direction=value.Trim();
			}
		}
		internal string Baseline{
			get{
				return baseline;
			}
		}
		internal void SetBaseline(string value, ValueParser.Priority priority){
			if(priority>=baselinePriority){
				baselinePriority=priority;
				baseline=value.Trim();
			}
		}	
	}
}//namespace
