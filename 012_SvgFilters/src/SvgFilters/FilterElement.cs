/*
 * Models an SVG filter element. One constructor only records a reference string. The other parses
 * the element's id, filterUnits, region attributes and filterRes, then turns each recognised child
 * into a FilterPrimitive subclass, keeping document order. The properties expose this parsed
 * state, including the ordered primitives list and the region values.
 */
using System.Xml;

namespace SvgFilters
{
    internal class FilterElement : NorvoZo.IDefinition
    {
        private Dimension xOffset = null;
        private Dimension yOffset = null;
        private Length width;
        private Length height;
        private string reference = null;
        private string identifier = "";
        private System.Collections.Generic.List<NorvoZo.FilterPrimitive> primitives = new System.Collections.Generic.List<NorvoZo.FilterPrimitive>();
        private bool boundingBoxUnits = true;
        private string filterRes = "";

        /// <summary>
        /// Keeps only the reference. The region fields stay null, the primitive list stays empty,
        /// the identifier stays empty and BoundingBoxUnits stays true.
        /// </summary>
        public FilterElement(string reference)
        {
            this.reference = reference;
        }

        public FilterElement(XmlNode node)
        {
            // The id attribute is required: the attribute indexer returns null when it is missing,
            // so reading Value would throw.
            this.identifier = node.Attributes["id"].Value;

            // True when filterUnits is absent or exactly objectBoundingBox; any other value, such
            // as userSpaceOnUse, gives false.
            this.boundingBoxUnits = node.Attributes["filterUnits"] == null || node.Attributes["filterUnits"].Value == "objectBoundingBox";

            XmlAttribute attr = node.Attributes["x"];
            // A missing region attribute defaults to -10% for x and y and to 120% for width and
            // height, so on each axis the region spans from -10% to 110%.
            this.xOffset = (attr == null) ? new Dimension(-10F, Length.LengthUnit.Percent) : new Dimension(attr.Value);

            attr = node.Attributes["y"];
            this.yOffset = (attr == null) ? new Dimension(-10F, Length.LengthUnit.Percent) : new Dimension(attr.Value);

            attr = node.Attributes["width"];
            this.width = (attr == null) ? new Length(120F, Length.LengthUnit.Percent) : new Length(attr.Value);

            attr = node.Attributes["height"];
            this.height = (attr == null) ? new Length(120F, Length.LengthUnit.Percent) : new Length(attr.Value);

            attr = node.Attributes["filterRes"];
            this.filterRes = (attr == null) ? "" : attr.Value;

            // The loop variable is typed XmlElement, so each child node is cast to it; every child
            // must therefore be an element, since a text or comment node would fail the cast.
            foreach (XmlElement child in node.ChildNodes)
            {
                // Elements whose names are not listed here are skipped and add nothing to the
                // primitive chain.
                switch (child.Name)
                {
                    case "feBlend":
                        this.primitives.Add(new BlendFilter(child));
                        break;

                    case "feGaussianBlur":
                        this.primitives.Add(new GaussianBlurFilter(child));
                        break;

                    case "feOffset":
                        this.primitives.Add(new OffsetFilter(child));
                        break;

                    case "feDiffuseLighting":
                    // Both lighting kinds share one class, which receives the element name to tell
                    // them apart.
                    case "feSpecularLighting":
                        this.primitives.Add(new SpecularLightingFilter(child, child.Name));
                        break;

                    case "feComposite":
                        this.primitives.Add(new CompositeFilter(child));
                        break;

                    case "feMerge":
                        this.primitives.Add(new MergeFilter(child));
                        break;

                    case "feFlood":
                        this.primitives.Add(new FloodFilter(child));
                        break;

                    case "feTurbulence":
                        this.primitives.Add(new TurbulenceFilter(child));
                        break;

                    case "feColorMatrix":
                        this.primitives.Add(new ColorMatrixFilter(child));
                        break;

                    case "feConvolveMatrix":
                        this.primitives.Add(new ConvolveMatrixFilter(child));
                        break;
                }
            }
        }

        public string Identifier
        {
            get { return this.identifier; }
        }

        internal System.Collections.Generic.List<NorvoZo.FilterPrimitive> Primitives
        {
            get { return this.primitives; }
        }

        internal string Reference
        {
            get { return this.reference; }
        }

        internal bool BoundingBoxUnits
        {
            get { return this.boundingBoxUnits; }
        }

        internal Dimension XOffset
        {
            get { return this.xOffset; }
        }

        internal Dimension YOffset
        {
            get { return this.yOffset; }
        }

        internal Length Width
        {
            get { return this.width; }
        }

        internal Length Height
        {
            get { return this.height; }
        }
    }
}
