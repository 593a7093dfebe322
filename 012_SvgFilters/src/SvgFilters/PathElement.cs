/*
 * Holds one drawable path with its transforms, fill and stroke definitions, a size and a
 * tolerance, all stored as passed. Clone produces its own GraphicsPath but shares the transforms
 * array and the definitions, and keeps the background slot.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SvgFilters
{
    internal class PathElement : SvgItem
    {
        private GraphicsPath graphicsPath;
        private NorvoZo.IDefinition primaryDef;
        private NorvoZo.IDefinition secondaryDef;

        private NorvoZo.ITransformAttribute[] transforms;
        private SizeF size;
        private float tolerance;

        internal PathElement(GraphicsPath path, NorvoZo.ITransformAttribute[] transforms,
            NorvoZo.IDefinition fill, NorvoZo.IDefinition stroke, SizeF sizef, float tolerance)
        {
            graphicsPath = path;
            this.transforms = transforms;
            primaryDef = fill;
            this.secondaryDef = stroke;

            size = sizef;
            this.tolerance = tolerance;
        }

        /// <summary>
        /// Hides SvgItem's int BackgroundIndex and returns the path instead; the int slot is still
        /// reachable through an SvgItem reference.
        /// </summary>
        internal new GraphicsPath BackgroundIndex
        {
            get { return graphicsPath; }
        }
        internal NorvoZo.ITransformAttribute[] Transforms
        {
            get { return this.transforms; }
        }
        internal NorvoZo.IDefinition PrimaryDef
        {
            get { return primaryDef; }
        }
        internal NorvoZo.IDefinition SecondaryDef
        {
            get { return this.secondaryDef; }
        }
        internal SizeF Size
        {
            get { return size; }
        }

        internal float Tolerance
        {
            get { return this.tolerance; }
        }
        internal override SvgItem Clone()
        {
            // Only the GraphicsPath is duplicated, so changing the path on the clone leaves the
            // original untouched.
            PathElement element = new PathElement(graphicsPath.Clone() as GraphicsPath,
                this.transforms,
                primaryDef, this.secondaryDef, size, this.tolerance);

            // The background slot is not a constructor argument, so it is copied separately.
            element.backgroundIndex = backgroundIndex;

            return element;
        }
    }
}
