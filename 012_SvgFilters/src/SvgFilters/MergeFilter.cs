/*
 * Stacks earlier filter results into one bitmap. The constructor records the input name of each
 * feMergeNode child in document order. Render looks each name up in the supplied results and
 * composites it over what has been built so far, so later nodes end up on top.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using NorvoZo;

namespace SvgFilters
{
	/// <summary>
	/// Implements the feMerge filter primitive.
	/// </summary>
	internal class MergeFilter : FilterPrimitive
	{
		/// <summary>Public constructor.</summary>
		internal MergeFilter(XmlElement xel)
			: base(xel)
		{
			m_strName = "feMerge";

			foreach (XmlNode xe in xel.ChildNodes)
			{
				if (xe is XmlElement && xe.Name == "feMergeNode")
				{
					m_lstNodes.Add(new MergeNode((XmlElement)xe));
				}
			}
		}

		internal Bitmap Render(Dictionary<string, Bitmap> m_dctResults, RectangleF rectSurface, float dScale)
		{
			Bitmap bmpResult = null;
			// first element needed
			if (m_dctResults.TryGetValue(m_lstNodes[0].InputName, out bmpResult))
			{
				RectangleF clipped = ToClipBounds(rectSurface, dScale);

				new CompositeFilter();

				// iterate all remaining merge nodes
				for (int i = 1; i < m_lstNodes.Count; i++)
				{
					Bitmap bmpMergeNode = null;

					// Inputs with no stored result are skipped and leave the accumulated bitmap
					// unchanged.
					if (m_dctResults.TryGetValue(m_lstNodes[i].InputName, out bmpMergeNode))
					{
						bmpResult = CompositeFilter.ComposeOver(bmpMergeNode, bmpResult, 2.1f, clipped);
					}
				}
			}

			return bmpResult;
		}

		#region class feMergeNode

		internal class MergeNode
		{
			internal MergeNode(XmlElement xel)
			{
				this.m_strIn = xel.GetAttribute("in");
			}

			#region Public Properties

			internal string InputName
			{
				get { return m_strIn; }
			}

			#endregion

			private string m_strIn;
		}

		#endregion

		private List<MergeNode> m_lstNodes = new List<MergeNode>();
	}
}
