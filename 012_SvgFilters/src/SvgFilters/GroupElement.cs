/*
 * Represents an SVG group that carries inherited rendering state: a filter, a string kept in the
 * opacity field, a font size and an int background bitmap slot, along with its path items and
 * child groups. The XML constructor links each group into its parent's children and inherits the
 * parent's values. The filter constructor builds a group around a FilterElement, copying another
 * group's properties. The copy constructor backs Clone.
 */
using System.Xml;
using System.Collections.Generic;

namespace SvgFilters
{
    internal class GroupElement : SvgItem
    {
        private XmlNode node = null;
        private string opacity;
        private FilterElement filter;
        private List<PathElement> items = new List<PathElement>();
        private float fontSize = 16.0f;
        private List<GroupElement> children = new List<GroupElement>();
        
        internal GroupElement()
        {
        }

        /// <summary>
        /// Copies the item list by cloning each PathElement, shares the filter, and leaves children
        /// empty; a null source yields default values.
        /// </summary>
        internal GroupElement(GroupElement clone)
        {
            items = new List<PathElement>();
            fontSize = 16;
            children = new List<GroupElement>();

            if (clone != null)
            {
                foreach (PathElement element in clone.Items)
                {
                    this.items.Add(element.Clone() as PathElement);
                }

                this.opacity = clone.BackgroundIndex;

                this.filter = clone.Filter;
                this.fontSize = clone.FontSize;
                this.backgroundIndex = clone.backgroundIndex;
            }
        }
        internal GroupElement(XmlNode node, GroupElement parent, float fontSize,
            SvgShape si)
        {
            this.node = node;
            this.fontSize = fontSize;

            // The element's own opacity attribute wins. Otherwise a non-empty value from the
            // parent is inherited, and with neither the field stays null.
            XmlAttribute attrOpacity = this.node.Attributes["opacity"];

            if (attrOpacity != null)
            {
                this.opacity = attrOpacity.Value;
            }
            else
            {
                if (parent != null &&
                    !string.IsNullOrEmpty(parent.BackgroundIndex))
                {
                    this.opacity = parent.BackgroundIndex;
                }
            }

            if (parent != null)
            {
                this.filter = parent.Filter;
                parent.children.Add(this);
                // The parent's bitmap slot is copied first so that the enable-background check
                // below can replace it.
                this.backgroundIndex = parent.backgroundIndex;
            }

            attrOpacity = node.Attributes["enable-background"];
            if (attrOpacity != null)
            {
                string strValue = attrOpacity.Value;
                if (!string.IsNullOrEmpty(strValue))
                {
                    // A value starting with "new" reserves a fresh bitmap slot on the shape: with
                    // BitmapCount at 2, the count becomes 3 and this group takes index 2.
                    if (strValue.StartsWith("new"))
                    {
                        si.BitmapCount += 1;
                        this.backgroundIndex = si.BitmapCount - 1;
                    }
                }
            }
        }
        internal GroupElement(FilterElement def, GroupElement filterProperties, float fontSize)
        {
            this.filter = def;
            this.fontSize = fontSize;

            if (filterProperties != null)
            {
                if (!string.IsNullOrEmpty(filterProperties.BackgroundIndex))
                {
                    this.opacity = filterProperties.BackgroundIndex;
                }

                this.backgroundIndex = filterProperties.backgroundIndex;
            }
        }

        /// <summary>
        /// Hides SvgItem's int BackgroundIndex and returns the opacity string; inside this class
        /// the int slot is read through the backgroundIndex field. The setter trims its value, so a
        /// null value would throw.
        /// </summary>
        internal new string BackgroundIndex
        {
            get
            {
                return opacity;
            }
            set
            {
                opacity = value.Trim();
            }
        }
        internal List<PathElement> Items
        {
            get { return this.items; }
        }
        internal FilterElement Filter
        {
            get { return this.filter; }
        }
        internal float FontSize
        {
            get { return this.fontSize; }
        }
        internal override SvgItem Clone()
        {
            return new GroupElement(this);
        }
    }
}
