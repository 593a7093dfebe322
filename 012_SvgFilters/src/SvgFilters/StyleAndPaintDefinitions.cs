/*
 * Builds GDI+ brushes and pens from parsed SVG paint definitions. Definitions share the
 * IDefinition Identifier and are looked up by id in SvgShape.Definitions. A stroke whose color is
 * a url(#id) reference takes a GradientPaint from that table. A linear gradient follows its
 * xlink:href chain through the same table to fill in attributes it leaves unset, then computes its
 * endpoints and maps stop offsets and opacities into a ColorBlend, stretching the line across the
 * bounds for the pad spread method. GradientStop reuses StyleDefinition.ParseStyleClasses to read
 * stop-color and stop-opacity from inline style text.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Drawing;
using NorvoZo;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace SvgFilters
{
    /// <summary>
    /// Mutable holder of three float coordinates.
    /// </summary>
    internal class Point3
    {
        private float _x;
        private float _y;
        private float _z;

        internal Point3()
        {
        }

        /// <summary>
        /// The three arguments go, in order, to X, Y and Z despite their names; for example
        /// Point3(1, 2, 3) has X=1, Y=2, Z=3.
        /// </summary>
        internal Point3(float value, float x, float y)
        {
            _x = value;
            _y = x;
            _z = y;
        }

        /// <summary>
        /// Copies the three float values, so later changes to either object do not affect the
        /// other.
        /// </summary>
        internal Point3(Point3 value)
        {
            _x = value.X;
            _y = value.Y;
            _z = value.Z;
        }

        /// <summary>
        /// X
        /// </summary>
        internal float X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Y
        /// </summary>
        internal float Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Z
        /// </summary>
        internal float Z
        {
            get { return _z; }
            set { _z = value; }
        }
    }

    /// <summary>
    /// Wraps a raw XML node as a definition; its Identifier is the node's tag name (element.Name),
    /// not an id attribute, so two nodes with the same tag share one identifier.
    /// </summary>
    internal class NodeDefinition : IDefinition
    {
        private XmlNode _xmlNode;
        private string _identifier = "";

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="element">The definition element</param>
        internal NodeDefinition(XmlNode element)
        {
            this._identifier = element.Name;
            this._xmlNode = element;
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        internal XmlNode Node
        {
            get { return this._xmlNode; }
        }
    }

    internal class StyleDefinition : IDefinition
    {
        private string _identifier = "";
        /// <summary>
        /// The constructor copies the passed names in with AddRange, so later changes to the
        /// caller's list are not seen here.
        /// </summary>
        private List<string> _classNames = new List<string>();

        internal StyleDefinition(string identifier, List<string> classNames)
        {
            this._identifier = identifier;
            this._classNames.AddRange(classNames);
        }

        /// <summary>
        /// Splits a CSS-like rule at '{'. The part before it becomes comma-separated, trimmed
        /// selector names in parameters, and the entries UserControl_helper.MatchStyleEntries finds
        /// in the part after it are returned. For "a, b { fill:red }", parameters is ["a","b"] and
        /// entries come from " fill:red }". Without '{', parameters stays null and the whole input
        /// is matched; with several '{', only the text between the first and second is scanned.
        /// </summary>
        internal static List<string> ParseStyleClasses(string input, out string[] parameters)
        {
            parameters = null;
            string[] splitter = input.Split('{');

            int a = 0;
            if (splitter.Length > 1)
            {
                a = 1;
                parameters = splitter[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parameters.Length; i++)
                    parameters[i] = parameters[i].Trim();
            }

            List<string> milestones = new List<string>();

            foreach (Match m in UserControl_helper.MatchStyleEntries(splitter[a]))
                milestones.Add(m.Value);

            return milestones;
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        internal List<string> ClassNames
        {
            get { return this._classNames; }
        }
    }

    internal class StrokeDefinition : IDefinition
    {
        private StrokeStyle _strokeStyle;
        protected string identifierText = "";

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="strokeStyle">The stroke style</param>
        internal StrokeDefinition(StrokeStyle strokeStyle)
        {
            this._strokeStyle = strokeStyle;
        }

        public string Identifier
        {
            get { return this.identifierText; }
        }

        /// <summary>
        /// Captures from '#' up to, but not including, the next ')', so "url(#grad1)" yields
        /// "#grad1"; the leading '#' is dropped before lookup.
        /// </summary>
        static Regex reg = new Regex("#[^)]+");

        /// <summary>
        /// Returns a pen for this stroke, or null. A url(#id) color is resolved through
        /// param.Definitions and only a GradientPaint is accepted; a missing id, a non-gradient
        /// definition or a null pen all give null. Any other color goes through
        /// StrokeStyle.CreateColorPen. In both paths the width and each dash length are multiplied
        /// by widthFactor, e.g. width 2 with factor 1.5 becomes 3 and a dash pattern [4, 2] becomes
        /// [6, 3].
        /// </summary>
        internal Pen CreatePen(SvgShape param, Globals_styleParameters styleParameters, float widthFactor)
        {
            Pen pen = null;

            if (this._strokeStyle.Color.StartsWith("url(#"))
            {
                IDefinition def;

                Match reference = reg.Match(this._strokeStyle.Color);

                // A color such as "url(#)" has no character after '#', gives no match, and leaves
                // the pen null.
                if (reference.Length > 0)
                {
                    if (param.Definitions.TryGetValue(reference.Value.Substring(1), out def) &&
                        def is GradientPaint)
                    {
                        // The gradient brush is built with the same shape and style parameters
                        // before the stroke style wraps it in a pen.
                        pen = this._strokeStyle.CreatePen(((GradientPaint)def).CreateBrush(param, styleParameters), styleParameters.ViewportSize, styleParameters.FontSize);

                        if (pen != null)
                        {
                            pen.Width *= widthFactor;
                            // Only dashed pens have a pattern to rescale alongside the width.
                            if (pen.DashStyle != DashStyle.Solid)
                            {
                                // A new scaled array is built and assigned back as a whole rather
                                // than editing the returned array in place.
                                float[] dashValues = new float[pen.DashPattern.Length];

                                for (int i = 0; i < dashValues.Length; i++)
                                    dashValues[i] = pen.DashPattern[i] * widthFactor;

                                pen.DashPattern = dashValues;
                            }
                        }
                    }
                }
            }
            else
            {
                pen = this._strokeStyle.CreateColorPen(styleParameters.ViewportSize, styleParameters.FontSize);

                if (pen != null)
                {
                    pen.Width *= widthFactor;
                    if (pen.DashStyle != DashStyle.Solid)
                    {
                        float[] dashValues = new float[pen.DashPattern.Length];

                        for (int i = 0; i < dashValues.Length; i++)
                            dashValues[i] = pen.DashPattern[i] * widthFactor;

                        pen.DashPattern = dashValues;
                    }
                }
            }

            return pen;
        }
    }

    internal class PaintDefinition : IDefinition
    {
        /// <summary>
        /// Fill style this paint is attached to; LinearGradientPaint reads its AlphaScale as an
        /// opacity multiplier.
        /// </summary>
        private FillStyle _space;

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        internal virtual Brush CreateBrush(SvgShape param, Globals_styleParameters styleParameters)
        {
            return null;
        }

        public string Identifier
        {
            get { return this.identifierValue; }
        }

        internal FillStyle Source
        {
            get { return this._space; }
            set { this._space = value; }
        }

        protected string identifierValue = "";
    }

    internal class SolidColorPaint : PaintDefinition
    {
        /// <summary>
        /// Created once in the constructor; every CreateBrush call returns this same instance, so
        /// callers share it.
        /// </summary>
        private SolidBrush _brush;

        internal SolidColorPaint(Color color)
        {
            this._brush = new SolidBrush(color);
        }

        /// <summary>
        /// Ignores both arguments, since a solid color depends on neither shape nor style.
        /// </summary>
        internal override Brush CreateBrush(SvgShape param, Globals_styleParameters styleParameters)
        {
            return this._brush;
        }
    }

    /// <summary>
    /// Shared parsing for SVG gradient elements. Each optional attribute has a has-flag recording
    /// whether it was given, either on the element or through a setter, so InheritAttributes copies
    /// only the values a referencing gradient left unset.
    /// </summary>
    internal class GradientPaint : PaintDefinition
    {
        /// <summary>
        /// Each flag is set only when its attribute is non-empty or a setter is used; it stays
        /// false for defaulted values.
        /// </summary>
        private bool _hasUnits;
        private bool _hasTransform;
        private bool _hasSpreadMethod;
        private bool _hasStops;

        protected SpreadMethod spreadMethod;
        protected ITransformAttribute[] transforms;
        protected XmlAttribute hrefAttribute;
        protected List<GradientStop> stops = new List<GradientStop>();

        internal enum SpreadMethod
        {
            Pad,
            Reflect,
            Repeat
        }
        internal enum GradientUnits
        {
            UserSpaceOnUse,
            ObjectBoundingBox
        }

        /// <summary>
        /// Default used when gradientUnits is absent or unrecognised.
        /// </summary>
        protected GradientUnits gradientUnits = GradientUnits.ObjectBoundingBox;

        internal GradientPaint(XmlElement element)
        {
            string attribute = element.GetAttribute("gradientUnits");

            // The flag is set whenever the attribute is non-empty, even when an unknown value
            // falls back to objectBoundingBox, so such a gradient does not inherit units from an
            // href target.
            if (_hasUnits = !String.IsNullOrEmpty(attribute))
            {
                switch (attribute.Trim())
                {
                    case "objectBoundingBox":
                        this.gradientUnits = GradientUnits.ObjectBoundingBox;
                        break;
                    case "userSpaceOnUse":
                        this.gradientUnits = GradientUnits.UserSpaceOnUse;
                        break;
                    default:
                        this.gradientUnits = GradientUnits.ObjectBoundingBox;
                        break;
                }
            }

            attribute = element.GetAttribute("gradientTransform");
            if (_hasTransform = !string.IsNullOrEmpty(attribute))
                transforms = UserControl_helper.CreateTransformObjects(attribute);

            attribute = element.GetAttribute("spreadMethod");
            // As with units, any non-empty value counts as given; unknown values become Pad.
            if (_hasSpreadMethod = !String.IsNullOrEmpty(attribute))
            {
                switch (attribute.Trim())
                {
                    case "pad":
                        this.spreadMethod = SpreadMethod.Pad;
                        break;
                    case "reflect":
                        this.spreadMethod = SpreadMethod.Reflect;
                        break;
                    case "repeat":
                        this.spreadMethod = SpreadMethod.Repeat;
                        break;
                    default:
                        this.spreadMethod = SpreadMethod.Pad;
                        break;
                }
            }

            // Null when the element has no xlink:href attribute; a non-null value is expected to
            // be "#id", whose first character is dropped at lookup.
            this.hrefAttribute = element.Attributes["xlink:href"];

            // Only direct children named "stop" are taken, in document order; the cast assumes
            // each such node is an element.
            foreach (XmlNode childNode in element.ChildNodes)
            {
                if (childNode.Name == "stop")
                {
                    stops.Add(new GradientStop((XmlElement)childNode));
                    this._hasStops = true;
                }
            }
        }

        /// <summary>
        /// Hides PaintDefinition.Source with a bool meaning "gradientUnits was given"; code holding
        /// a GradientPaint must cast to PaintDefinition to reach the FillStyle.
        /// </summary>
        internal new bool Source
        {
            get { return this._hasUnits; }
        }

        internal GradientUnits Units
        {
            get { return this.gradientUnits; }
            // Setting any of these properties also marks the value as present, so an inherited
            // value is treated like one given on the element.
            set { this.gradientUnits = value; this._hasUnits = true; }
        }

        internal bool HasTransform
        {
            get { return this._hasTransform; }
        }

        internal ITransformAttribute[] Transforms
        {
            get { return this.transforms; }
            set { this.transforms = value; this._hasTransform = true; }
        }

        internal bool HasSpread
        {
            get { return this._hasSpreadMethod; }
        }

        internal SpreadMethod Spread
        {
            get { return this.spreadMethod; }
            set { this.spreadMethod = value; this._hasSpreadMethod = true; }
        }

        internal bool HasStops
        {
            get { return this._hasStops; }
        }

        /// <summary>
        /// Contains the definition of the color and stops
        /// </summary>
        internal List<GradientStop> Stops
        {
            get { return this.stops; }
            // Assigns the list reference itself, so a gradient that inherits stops shares one list
            // object with its source.
            set { this.stops = value; this._hasStops = true; }
        }

        internal XmlAttribute HrefAttribute
        {
            get { return this.hrefAttribute; }
        }

        /// <summary>
        /// Copies units, transform, spread method and stops from gradientPaint_2 into gradientPaint
        /// only where the first lacks a value and the second has one; values already present are
        /// kept. Both parameters are typed GradientPaint, so these calls reach GradientPaint's
        /// members even for a LinearGradientPaint, whose same-named hiding members hold
        /// coordinates.
        /// </summary>
        protected void InheritAttributes(GradientPaint gradientPaint, GradientPaint gradientPaint_2, SvgShape param)
        {
            if (!gradientPaint.Source && gradientPaint_2.Source)
                gradientPaint.Units = gradientPaint_2.Units;

            if (!gradientPaint.HasTransform && gradientPaint_2.HasTransform)
                gradientPaint.Transforms = gradientPaint_2.Transforms;

            if (!gradientPaint.HasSpread && gradientPaint_2.HasSpread)
                gradientPaint.Spread = gradientPaint_2.Spread;

            if (!gradientPaint.HasStops && gradientPaint_2.HasStops)
                gradientPaint.Stops = gradientPaint_2.Stops;
        }

        /// <summary>
        /// One colour stop, read from a stop element or given directly as position, opacity and
        /// colour.
        /// </summary>
        internal class GradientStop
        {
            private Length _offset;
            private Color _stop_color;
            private float _colorOffset;
            private float _offsetInterval;
            /// <summary>
            /// Alpha byte fed to Color.FromArgb in CreateBrush; 255, fully opaque, is the default.
            /// </summary>
            private int _stop_opacity = 255;

            /// <summary>
            /// Only Position, Opacity and Color are set here; the offset read by Offset is left at
            /// its default.
            /// </summary>
            internal GradientStop(float value, int opacity, Color color)
            {
                this._colorOffset = value;
                this._stop_opacity = opacity;
                this._stop_color = color;
            }

            internal GradientStop(XmlElement element)
            {
                string offsetString = element.GetAttribute("offset").Trim();
                string colorString = element.GetAttribute("stop-color").Trim();
                string opacityString = element.GetAttribute("stop-opacity").Trim();

                // Inline style is consulted only when the colour or the opacity attribute is
                // missing. Any stop-color or stop-opacity found there then replaces the attribute
                // value, even one that was present.
                if (String.IsNullOrEmpty(colorString) || String.IsNullOrEmpty(opacityString))
                {
                    string style = element.GetAttribute("style");

                    if (!String.IsNullOrEmpty(style))
                    {
                        MatchCollection styleProperties = UserControl_helper.MatchStyleProperties(style);

                        for (int i = 0; i < styleProperties.Count; i++)
                        {
                            string[] param;

                            // Each style property is run through the same rule parser as
                            // stylesheet rules and its entries are matched by substring; the value
                            // kept is everything after the first ':', trimmed.
                            List<string> splitter = StyleDefinition.ParseStyleClasses(styleProperties[i].Value, out param);

                            foreach (string currentStyle in splitter)
                            {
                                if (currentStyle.Contains("stop-color:"))
                                    colorString = currentStyle.Substring(currentStyle.IndexOf(':') + 1).Trim();
                                else if (currentStyle.Contains("stop-opacity:"))
                                    opacityString = currentStyle.Substring(currentStyle.IndexOf(':') + 1).Trim();
                            }
                        }
                    }
                }

                this._offset = new Length(offsetString);
                // A missing colour defaults to black and a missing opacity to 255; ToColor's
                // result is unwrapped with Value.
                this._stop_color = String.IsNullOrEmpty(colorString) ? Color.Black : UserControl_helper.ToColor(colorString).Value;
                this._stop_opacity = String.IsNullOrEmpty(opacityString) ? 255 : (int)UserControl_helper.ToValue(new string[] { opacityString });

            }

            /// <summary>
            /// Offset in percent: a percentage is returned unchanged and any other unit is treated
            /// as a fraction, so "0.5" and "50%" both give 50.
            /// </summary>
            internal float Offset
            {
                get { return this._offset.Unit != Length.LengthUnit.Percent ? this._offset.Amount * 100 : this._offset.Amount; }
            }

            /// <summary>
            /// Position and Scale only return what the three-argument constructor or the setter
            /// stored.
            /// </summary>
            internal float Position
            {
                get { return this._colorOffset; }
            }

            internal float Scale
            {
                get { return this._offsetInterval; }
                set { this._offsetInterval = value; }
            }

            internal Color Color
            {
                get { return this._stop_color; }
            }

            internal int Opacity
            {
                get { return this._stop_opacity; }
            }
        }
    }

    /// <summary>
    /// Definition of a linear gradient
    /// </summary>
    internal class LinearGradientPaint : GradientPaint
    {
        /// <summary>
        /// Presence flags for the four coordinates; they are set only by a non-empty attribute or a
        /// property setter, not when CreateBrush fills in defaults.
        /// </summary>
        private bool _hasX1;
        private bool _hasY1;
        private bool _hasX2;
        private bool _hasY2;

        private Dimension? _x1 = null;
        private Dimension? _y1 = null;
        private Dimension? _x2 = null;
        private Dimension? _y2 = null;

        /// <summary>
        /// Requires an id attribute: Attributes["id"] is null without one, and reading Value then
        /// throws. Each coordinate is parsed only when its attribute is non-empty; the others stay
        /// null.
        /// </summary>
        internal LinearGradientPaint(XmlElement element) : base(element)
        {
            this.identifierValue = element.Attributes["id"].Value;

            string x1 = element.GetAttribute("x1");
            string y1 = element.GetAttribute("y1");
            string x2 = element.GetAttribute("x2");
            string y2 = element.GetAttribute("y2");

            if (this._hasX1 = !String.IsNullOrEmpty(x1))
                this._x1 = new Dimension(x1);

            if (this._hasY1 = !String.IsNullOrEmpty(y1))
                this._y1 = new Dimension(y1);

            if (this._hasX2 = !String.IsNullOrEmpty(x2))
                this._x2 = new Dimension(x2);

            if (this._hasY2 = !String.IsNullOrEmpty(y2))
                this._y2 = new Dimension(y2);
        }
        /// <summary>
        /// Determines whether a gradient defines a x1 coordinate
        /// </summary>
        internal new bool Source
        {
            // These hiding properties reuse the base names: Source/Units hold x1,
            // HasTransform/Transforms y1, HasSpread/Spread x2 and HasStops/Stops y2. Which set a
            // call reaches depends on the static type of the reference.
            get { return this._hasX1; }
        }
        /// <summary>
        /// x1 coordinate of the gradient
        /// </summary>
        internal new Dimension? Units
        {
            get { return this._x1; }
            set { this._x1 = value; this._hasX1 = true; }
        }
        /// <summary>
        /// Determines whether a gradient defines a y1 coordinate
        /// </summary>
        internal new bool HasTransform
        {
            get { return this._hasY1; }
        }
        /// <summary>
        /// y1 coordinate of the gradient
        /// </summary>
        internal new Dimension? Transforms
        {
            get { return this._y1; }
            set { this._y1 = value; this._hasY1 = true; }
        }
        /// <summary>
        /// Determines whether a gradient defines a x2 coordinate
        /// </summary>
        internal new bool HasSpread
        {
            get { return this._hasX2; }
        }
        /// <summary>
        /// x2 coordinate of the gradient
        /// </summary>
        internal new Dimension? Spread
        {
            get { return this._x2; }
            set { this._x2 = value; this._hasX2 = true; }
        }
        /// <summary>
        /// Determines whether a gradient defines a y2 coordinate
        /// </summary>
        internal new bool HasStops
        {
            get { return this._hasY2; }
        }
        /// <summary>
        /// y2 coordinate of the gradient
        /// </summary>
        internal new Dimension? Stops
        {
            get { return this._y2; }
            set { this._y2 = value; this._hasY2 = true; }
        }

        /// <summary>
        /// Follows the xlink:href chain from gradient, filling this gradient's unset attributes
        /// from each target in turn, so the nearest target that defines a value wins. The visited
        /// set ends the walk when a gradient repeats, so a cycle a→b→a stops instead of looping. An
        /// id absent from svgParam.Definitions, or one naming a non-gradient, throws
        /// NullReferenceException carrying the href text.
        /// </summary>
        private void leech(GradientPaint gradient, SvgShape svgParam)
        {
            HashSet<GradientPaint> visited = new HashSet<GradientPaint>();

            while (gradient != null && gradient.HrefAttribute != null && visited.Add(gradient))
            {
                IDefinition def;

                if (!svgParam.Definitions.TryGetValue(gradient.HrefAttribute.Value.Substring(1), out def) || !(def is GradientPaint))
                    throw new NullReferenceException(gradient.HrefAttribute.Value);

                GradientPaint gradientPaint = (GradientPaint)def;

                // This is passed as GradientPaint, so the shared units, transform, spread and
                // stops are inherited here.
                InheritAttributes(this, gradientPaint, svgParam);

                // Through the LinearGradientPaint-typed references below, the same property names
                // mean coordinates, so x1, y1, x2 and y2 are inherited only from linear targets.
                if (gradientPaint is LinearGradientPaint)
                {
                    LinearGradientPaint linearGradient = gradientPaint as LinearGradientPaint;

                    if (!this.Source && linearGradient.Source)
                        this.Units = linearGradient.Units;

                    if (!this.HasTransform && linearGradient.HasTransform)
                        this.Transforms = linearGradient.Transforms;

                    if (!this.HasSpread && linearGradient.HasSpread)
                        this.Spread = linearGradient.Spread;

                    if (!this.HasStops && linearGradient.HasStops)
                        this.Stops = linearGradient.Stops;
                }

                gradient = gradientPaint;
            }
        }

        /// <summary>
        /// Resolves inherited attributes, then returns null when there are no stops. Otherwise it
        /// computes the gradient line, applies gradient and style transforms, stretches the line to
        /// the bounds for pad spread, builds a ColorBlend from the stops and sets the wrap mode
        /// from the spread method.
        /// </summary>
        internal override Brush CreateBrush(SvgShape param, Globals_styleParameters styleParameters)
        {
            leech(this, param);

            if (this.stops.Count == 0)
                return null;

            bool objectBoundingBox = this.gradientUnits == GradientUnits.ObjectBoundingBox;

            // Missing coordinates default to 0%, 0%, 100%, 0%, a left-to-right horizontal line.
            // These writes go straight to the fields, so the presence flags stay unchanged.
            this._x1 = this._x1 != null ? new Dimension(this._x1.Value, objectBoundingBox) : new Dimension(0f, Length.LengthUnit.Percent);
            this._y1 = this._y1 != null ? new Dimension(this._y1.Value, objectBoundingBox) : new Dimension(0f, Length.LengthUnit.Percent);

            this._x2 = this._x2 != null ? new Dimension(this._x2.Value, objectBoundingBox) : new Dimension(100f, Length.LengthUnit.Percent);
            this._y2 = this._y2 != null ? new Dimension(this._y2.Value, objectBoundingBox) : new Dimension(0f, Length.LengthUnit.Percent);

            float x1;
            float y1;
            float x2;
            float y2;

            RectangleF bounds = RectangleF.Empty;

            // relate to the bounds of the object
            if (objectBoundingBox)
            {
                // In bounding-box mode each Amount is taken as a percentage of the path bounds:
                // with bounds X=10 and Width=200, an x1 of 50 gives 10 + 200 * 50 / 100 = 110.
                bounds = styleParameters.Path.GetBounds();

                x1 = bounds.X + bounds.Width * this._x1.Value.Length.Amount / 100f;

                y1 = bounds.Y + bounds.Height * this._y1.Value.Length.Amount / 100f;

                x2 = bounds.X + bounds.Width * this._x2.Value.Length.Amount / 100f;

                y2 = bounds.Y + bounds.Height * this._y2.Value.Length.Amount / 100f;
            }
            else
            {
                // relate to the view box
                x1 = this._x1.Value.Length.Unit != Length.LengthUnit.Percent ?
                    UserControl_helper.ToPixels(this._x1.Value, 100f, styleParameters.FontSize) : param.ViewBox.Width * this._x1.Value.Length.Amount / 100f;

                // In user space a percentage is taken of the view box, so 25% of a width of 400
                // gives 100. Any other unit goes through UserControl_helper.ToPixels with 100 as
                // the reference size and the style's font size; x1 above follows the same rule.
                y1 = this._y1.Value.Length.Unit != Length.LengthUnit.Percent ?
                    UserControl_helper.ToPixels(this._y1.Value, 100f, styleParameters.FontSize) : param.ViewBox.Height * this._y1.Value.Length.Amount / 100f;

                x2 = this._x2.Value.Length.Unit != Length.LengthUnit.Percent ?
                    UserControl_helper.ToPixels(this._x2.Value, 100f, styleParameters.FontSize) : param.ViewBox.Width * this._x2.Value.Length.Amount / 100f;

                y2 = this._y2.Value.Length.Unit != Length.LengthUnit.Percent ?
                    UserControl_helper.ToPixels(this._y2.Value, 100f, styleParameters.FontSize) : param.ViewBox.Height * this._y2.Value.Length.Amount / 100f;
            }

            PointF startPoint = new PointF(x1, y1);
            PointF endPoint =  new PointF(x2, y2);
            
            // Both endpoints go through the transforms together: the gradientTransform entries
            // first, then the style's transforms, each in list order.
            PointF[] transformPoints = new PointF[] { startPoint, endPoint };

            if (this.transforms != null)
            {
                foreach (ITransformAttribute transform in this.transforms)
                    transformPoints = transform.ApplyTransformation(transformPoints);
            }

            if (styleParameters.Transforms != null)
            {
                foreach (ITransformAttribute transform in styleParameters.Transforms)
                    transformPoints = transform.ApplyTransformation(transformPoints);
            }

            // User-space points are scaled by param.Scale and offset by the first two
            // ViewBoxValues, so an x of 20 with scale 2 and offset 5 becomes 45.
            if (!objectBoundingBox)
            {
                transformPoints[0].X *= param.Scale;
                transformPoints[0].X += param.ViewBoxValues[0];
                transformPoints[1].X *= param.Scale;
                transformPoints[1].X += param.ViewBoxValues[0];
                transformPoints[0].Y *= param.Scale;
                transformPoints[0].Y += param.ViewBoxValues[1];
                transformPoints[1].Y *= param.Scale;
                transformPoints[1].Y += param.ViewBoxValues[1];

                startPoint = transformPoints[0];
                endPoint = transformPoints[1];
            }

            // applying the SpreadMethod
            float startSpreadMethodPos = 0;
            // Stop offsets are in percent, so 0.01 maps 100 to 1.0 on an unstretched line.
            float offsetFactor = 0.01f;
            if (this.spreadMethod == SpreadMethod.Pad)
            {
                // For pad, the line is extended to the points found on the chosen bounds, and
                // offsets are rescaled so each stop keeps its place on the original segment. A
                // 50-long line stretched to 100 with its start moved back by 25 gives offsetFactor
                // 0.01 * 50 / 100 = 0.005 and startSpreadMethodPos 0.25, so a stop at 100% lands
                // at 0.75.
                RectangleF rect = objectBoundingBox ? bounds : param.Bounds;
                PointF?[] spreadPoints = GetSpreadcoordinates(startPoint, endPoint, rect);

                if (spreadPoints[0] != null || spreadPoints[3] != null)
                {
                    if (spreadPoints[0] != null)
                        startPoint = spreadPoints[0].Value;

                    if (spreadPoints[3] != null)
                        endPoint = spreadPoints[3].Value;

                    double initialDist = UserControl_helper.Length(spreadPoints[1].Value, spreadPoints[2].Value);
                    double dist = UserControl_helper.Length(startPoint, endPoint);
                    offsetFactor *= (float)(initialDist / dist);
                    startSpreadMethodPos = (float)(UserControl_helper.Length(startPoint, spreadPoints[1].Value) / dist);
                }
            }

            List<float> positions = new List<float>();
            List<Color> colors = new List<Color>();

            // ColorBlend positions must start at 0 and end at 1, so the first stop's colour is
            // placed at 0 here and the last stop's at 1 after the loop.
            positions.Add(0);

            GradientStop gradientStop = this.stops[0];

            float opacity;

            // The cast reaches the FillStyle hidden by GradientPaint's bool Source. The ToValue
            // result of AlphaScale is divided by 255 and scales every stop's alpha, so a value of
            // 51 gives 0.2 and turns an opacity of 255 into alpha 51.
            if (!String.IsNullOrEmpty(((PaintDefinition)this).Source.AlphaScale))
                opacity = UserControl_helper.ToValue(new string[] { ((PaintDefinition)this).Source.AlphaScale }) / 255f;
            else
                opacity = 1;

            float colorFactor = opacity;

            colors.Add(Color.FromArgb((int)(colorFactor * gradientStop.Opacity), gradientStop.Color));

            for (int i = 0; i < this.stops.Count; i++)
            {
                gradientStop = this.stops[i];

                // Offsets past the end of the blend are clamped: 0.25 + 160 * 0.005 = 1.05 becomes
                // 1.
                float offset = Math.Min(1, startSpreadMethodPos + gradientStop.Offset * offsetFactor);
                positions.Add(offset);

                colors.Add(Color.FromArgb((int)(colorFactor * gradientStop.Opacity), gradientStop.Color));

                // interpolate Opacity
                GradientStop actualStop = this.stops[Math.Min(i + 1, this.stops.Count - 1)];

                int opacityDiff = gradientStop.Opacity - actualStop.Opacity;

                // When neighbouring stops differ in opacity, extra entries are added every half
                // alpha step, blending RGB linearly between the two stops and spreading positions
                // across the gap between their offsets. From 255 to 253 the loop runs at alpha
                // 255, 254.5, 254 and 253.5, weighting this stop's colour by 1, 0.75, 0.5 and
                // 0.25.
                if (opacityDiff != 0)
                {
                    float opacityFactor = opacityDiff > 0 ? -0.5f : 0.5f;

                    float difference = Math.Abs(opacityDiff);

                    float d = difference;

                    float colorOffset = Math.Abs(offset - (startSpreadMethodPos + actualStop.Offset * offsetFactor));

                    // Opacities are integers and the step is exactly ±0.5, so j reaches the target
                    // exactly and the != test ends the loop. The first entry repeats this stop's
                    // own position.
                    for (float j = gradientStop.Opacity; j != actualStop.Opacity; j += opacityFactor)
                    {
                        float factor = d / difference;
                        float oppositeFactor = 1 - factor;

                        byte B = (byte)(gradientStop.Color.B * factor + actualStop.Color.B * oppositeFactor);
                        byte G = (byte)(gradientStop.Color.G * factor + actualStop.Color.G * oppositeFactor);
                        byte R = (byte)(gradientStop.Color.R * factor + actualStop.Color.R * oppositeFactor);

                        colors.Add(Color.FromArgb((byte)(colorFactor * j), R, G, B));
                        positions.Add(offset + Math.Abs(oppositeFactor * colorOffset));

                        d -= Math.Abs(opacityFactor);
                    }
                }
            }

            // end
            positions.Add(1);
            // After the loop, gradientStop holds the last stop, whose colour fills the end at
            // position 1.
            colors.Add(Color.FromArgb((int)(colorFactor * gradientStop.Opacity), gradientStop.Color));

            LinearGradientBrush brush;

            // Any exception while constructing the brush makes the method return null instead of
            // throwing. The two transparent colours are replaced by InterpolationColors right
            // after.
            try
            {
                brush = new LinearGradientBrush(startPoint, endPoint, Color.Transparent, Color.Transparent);
            }
            catch
            {
                return null;
            }

            ColorBlend colorBlend = new ColorBlend();

            colorBlend.Positions = positions.ToArray();
            colorBlend.Colors = colors.ToArray();

            brush.InterpolationColors = colorBlend;

            // Repeat tiles the gradient and Reflect mirrors alternate tiles. Pad leaves the wrap
            // mode as constructed and relies on the stretched endpoints above.
            switch (this.spreadMethod)
            {
                case SpreadMethod.Repeat:
                    brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
                    break;
                case SpreadMethod.Reflect:
                    brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;
                    break;
                case SpreadMethod.Pad:
                    break;
            }

            return brush;
        }
        /// <summary>
        /// gets the coordinates for the padded gradient
        /// </summary>
        private PointF?[] GetSpreadcoordinates(PointF startPoint, PointF endPoint, RectangleF rect)
        {
            // Returns four points: the helper's first intersection, the original start and end,
            // and its second intersection; either intersection may be null. The line is first
            // shifted so that, for non-negative coordinates, its start sits at the rectangle's
            // top-left, and its angle to the top edge picks which diagonal of rect to intersect.
            float differenceX = startPoint.X < 0 ? Math.Abs(startPoint.X - rect.X) : startPoint.X - rect.X;
            float differenceY = startPoint.Y < 0 ? Math.Abs(startPoint.Y - rect.Y) : startPoint.Y - rect.Y;

            PointF _startPoint = new PointF(startPoint.X - differenceX, startPoint.Y - differenceY);
            PointF _endPoint = new PointF(endPoint.X - differenceX, endPoint.Y - differenceY);

            PointF equalPoint = new PointF(rect.Right, rect.Top);

            double angle = UserControl_helper.Angle(_startPoint, _endPoint, rect.Location, equalPoint);

            PointF lineStartCoordinate;
            PointF lineEndCoordinate;

            // Angles from 0 to -90 use the top-left to bottom-right diagonal and 90 to 180 the
            // same diagonal reversed. Angles strictly between -90 and -180 use top-right to
            // bottom-left, and all others bottom-left to top-right.
            if (angle <= 0 && angle >= -90)
            {
                lineEndCoordinate = new PointF(rect.Right, rect.Bottom);
                lineStartCoordinate = new PointF(rect.Left, rect.Top);
            }
            else if (angle >= 90 && angle <= 180)
            {
                lineStartCoordinate = new PointF(rect.Right, rect.Bottom);
                lineEndCoordinate = new PointF(rect.Left, rect.Top);
            }
            else if (angle < -90 && angle > -180)
            {
                lineStartCoordinate = equalPoint;
                lineEndCoordinate = new PointF(rect.Left, rect.Bottom);
            }
            else
            {
                lineStartCoordinate = new PointF(rect.Left, rect.Bottom);
                lineEndCoordinate = equalPoint;
            }

            // The intersection uses the unshifted start and end points; the shifted copies serve
            // only to measure the angle.
            PointF?[] intersectionPoints = UserControl_helper.LinesIntersect(startPoint, endPoint, lineStartCoordinate, lineEndCoordinate);

            return new PointF?[] { intersectionPoints[0], startPoint, endPoint, intersectionPoints[1] };
        }
    }
}
