/*
 * Builds a GDI+ PathGradientBrush for a radial gradient definition parsed from an XML element. The
 * constructor records cx, cy, r, fx and fy as optional values with matching has-flags. CreateBrush
 * then follows the href chain to inherit unset values, fills in defaults, resolves geometry
 * against the target's bounds or the shape's viewBox, and applies the gradient's transforms and
 * then the target's. Next it tries enlarging the ellipse about the focus until it covers the
 * target bounds, rebuilds the stops for that enlargement and the spread method, and turns them
 * into a ColorBlend. CreateBrush overwrites the parsed fields and stores ellipsePath, brushPath
 * and fallbackBrush as side effects.
 */
namespace SvgFilters
{
	using System;

	using System.Collections.Generic;

	using NorvoZo;

	internal sealed class RadialGradient : GradientPaint
	{


		/// <summary>
		/// Each has-flag records whether its attribute was non-empty in the element or was later
		/// assigned through a property setter; ResolveHref copies inherited values only where the
		/// flag is false.
		/// </summary>
		bool hasCenterX;


		bool hasCenterY;


		bool hasRadius;


		bool hasFocusX;


		bool hasFocusY;


		/// <summary>
		/// Solid brush of the blend's first colour, set by CreateBrush for each of the three spread
		/// methods handled in its switch.
		/// </summary>
		System.Drawing.Brush fallbackBrush;


		/// <summary>
		/// Ellipse after fitting to the target bounds; the returned brush is built from it, and
		/// BrushPath exposes it.
		/// </summary>
		System.Drawing.Drawing2D.GraphicsPath brushPath;


		/// <summary>
		/// Ellipse after transforms and viewport scaling but before fitting.
		/// </summary>
		System.Drawing.Drawing2D.GraphicsPath ellipsePath;


		/// <summary>
		/// Stays null until set from the element, a property setter or an href source; CreateBrush
		/// replaces null with defaults.
		/// </summary>
		Dimension? centerX = null;

		Dimension? centerY = null;

		Dimension? focusX = null;

		Dimension? focusY = null;

		Length? radius = null;

		/// <summary>
		/// GetAttribute yields an empty string for an absent attribute, so a missing attribute
		/// leaves its flag false and its value null.
		/// </summary>
		internal RadialGradient(System.Xml.XmlElement element)
			:
			base(element)
		{

			// The indexer returns null for a missing id, so an element without one throws here.
			identifierValue = element.Attributes["id"].Value;


			string cx = element.GetAttribute("cx");

			string cy = element.GetAttribute("cy");

			string r = element.GetAttribute("r");

			string fx = element.GetAttribute("fx");

			string fy = element.GetAttribute("fy");



			this.hasCenterX = !string.IsNullOrEmpty(cx);

			this.hasCenterY = !string.IsNullOrEmpty(cy);

			this.hasRadius = !string.IsNullOrEmpty(r);

			this.hasFocusX = !string.IsNullOrEmpty(fx);

			this.hasFocusY = !string.IsNullOrEmpty(fy);



			if (this.hasCenterX)
				this.centerX = new Dimension(cx);

			if (this.hasCenterY)
				this.centerY = new Dimension(cy);

			if (this.hasRadius)
				this.radius = new Length(r);

			if (this.hasFocusX)
				this.focusX = new Dimension(fx);

			if (this.hasFocusY)
				this.focusY = new Dimension(fy);

		}

#region Properties

		/// <summary>
		/// Each pair exposes one flag and one value: Source/Units for cx, HasTransform/Transforms
		/// for cy, HasSpread/Spread for r, HasStops/Stops for fx, and HrefAttribute/FocusY for fy.
		/// Setters also raise the flag.
		/// </summary>
		internal bool Source
		{
			get
			{
				return hasCenterX;
			}
		}

		internal Dimension? Units
		{
			get
			{
				return centerX;
			}
			set
			{
				this.centerX = value;
				this.hasCenterX = true;
			}
		}

		internal bool HasTransform
		{
			get
			{
				return hasCenterY;
			}
		}

		internal Dimension? Transforms
		{
			get
			{
				return centerY;
			}
			set
			{
				this.centerY = value;
				this.hasCenterY = true;
			}
		}

		internal bool HasSpread
		{
			get
			{
				return hasRadius;
			}
		}

		internal Length? Spread
		{
			get
			{
				return radius;
			}
			set
			{
				this.radius = value;
				this.hasRadius = true;
			}
		}

		internal bool HasStops
		{
			get
			{
				return hasFocusX;
			}
		}

		internal Dimension? Stops
		{
			get
			{
				return focusX;
			}
			set
			{
				this.focusX = value;
				this.hasFocusX = true;
			}
		}

		internal bool HrefAttribute
		{
			get
			{
				return hasFocusY;
			}
		}

		internal Dimension? FocusY
		{
			get
			{
				return focusY;
			}
			set
			{
				this.focusY = value;
				this.hasFocusY = true;
			}
		}

		internal System.Drawing.Drawing2D.GraphicsPath BrushPath
		{
			get
			{
				return brushPath;
			}
		}
#endregion


		/// <summary>
		/// Walks the href chain recursively. Each referenced gradient is passed to
		/// base.InheritAttributes and then, if it is radial, supplies any of the five geometry
		/// values still unset here. Values are copied only when unset, so the nearest reference
		/// that defines a value wins.
		/// </summary>
		private void ResolveHref(GradientPaint gradient, SvgShape shape)
		{

			if (gradient.HrefAttribute != null)
			{

				var def = default(NorvoZo.IDefinition);

				// The first character of the href value is dropped before the lookup in
				// shape.Definitions, so "#g1" looks up "g1". A missing key, or a definition that
				// is not a GradientPaint, throws NullReferenceException carrying the href text.
				if (!shape.Definitions.TryGetValue(gradient.HrefAttribute.Value.Substring(1), out def) || !(def is GradientPaint))
					throw new NullReferenceException(gradient.HrefAttribute.Value);

				GradientPaint paint = def as GradientPaint;

				base.InheritAttributes(this, paint, shape);

				if (paint is RadialGradient)
				{

					RadialGradient radialGradient = paint as RadialGradient;

					// The setters raise the flags, so values from deeper references cannot
					// override a value already copied.
					if(!this.hasCenterX && radialGradient.Source)
						this.Units = radialGradient.Units;

					if(!this.hasCenterY && radialGradient.HasTransform)
						this.Transforms = radialGradient.Transforms;

					if(!this.hasRadius && radialGradient.HasSpread)
						this.Spread = radialGradient.Spread;

					if(!this.hasFocusX && radialGradient.HasStops)
						this.Stops = radialGradient.Stops;

					// HrefAttribute here is this class's bool property, which reports whether fy
					// is set.
					if(!this.hasFocusY && radialGradient.HrefAttribute)
						this.FocusY = radialGradient.FocusY;

				}

				// Recursion continues from the referenced gradient, so its own href is followed
				// while this instance keeps receiving values.
				this.ResolveHref(paint, shape);

			}

		}


		/// <summary>
		/// Returns sqrt((w²+h²)/8) from the 45° components of half the width and half the height;
		/// CreateBrush doubles it to sqrt((w²+h²)/2) for percentage radii. For a 100×100 viewBox,
		/// 35.36² + 35.36² = 2500, giving 50.
		/// </summary>
		private float GetDiagonalRadius(System.Drawing.RectangleF rect)
		{

			double angle = 45 * (Math.PI / 180.0);

			float radiusY = rect.Height / 2;

			float radiusX = rect.Width / 2;
			 

			double x = Math.Cos(angle) * radiusX;

			double y = Math.Sin(angle) * radiusY;
			 

			float result = (float)Math.Sqrt(Math.Pow(x, 2.0) + Math.Pow(y, 2.0));

			return result;

		}


		/// <summary>
		/// Returns the slope and y-intercept of the line through both points. For (0,0) and (10,5):
		/// slope 0.5, intercept 5 − 0.5×10 = 0.
		/// </summary>
		private float[] GetLine(System.Drawing.PointF start, System.Drawing.PointF end)
		{

			float slope = (end.Y - start.Y) / (end.X - start.X);

			float intercept = end.Y - (slope * end.X);

			return new float[] { slope, intercept };

		}

		/// <summary>
		/// Substitutes y = slope·x + intercept into the equation of an axis-aligned ellipse centred
		/// on center and returns the two x roots; callers recover y from the line.
		/// </summary>
		private float[] IntersectLine(float radiusX, float radiusY, System.Drawing.PointF center, float[] line)
		{

			float slope = line[0];

			float intercept = line[1];
			 

			float cx = center.X;

			float cy = center.Y;
			 

			double a2 = Math.Pow(radiusX, 2);

			double b2 = Math.Pow(radiusY, 2);

			double slope2 = Math.Pow(slope, 2);

			double intercept2 = Math.Pow(intercept, 2);

			double cx2 = Math.Pow(cx, 2);

			double cy2 = Math.Pow(cy, 2);

			// Comes from b²(x−cx)² + a²(mx+c−cy)² = a²b²: qa = b² + a²m², qb = −2b²cx +
			// 2a²m(c−cy), qc = b²cx² + a²(c−cy)² − a²b².
			double qa = (b2 + (a2 * slope2));

			double qb = ((((((-b2 * cx) - (b2 * cx)) + (((a2 * slope) * intercept) - ((a2 * slope) * cy))) + (((a2 * intercept) * slope) - ((a2 * cy) * slope)))));

			double qc = (((b2 * cx2) + (a2 * intercept2)) - ((a2 * intercept) * cy) - ((a2 * cy) * intercept)) + (a2 * cy2) - (a2 * b2);
			 

			// With qa positive, the first root is the smaller x. For a unit circle at the origin
			// and the line y = 0: qa 1, qb 0, qc −1, giving −1 and 1.
			float x1 = (float)((-qb - Math.Sqrt(Math.Pow(qb, 2) - 4 * qa * qc)) / (2 * qa));

			float x2 = (float)((-qb + Math.Sqrt(Math.Pow(qb, 2) - 4 * qa * qc)) / (2 * qa));


			return new float[] { x1, x2 };
			 
		}

		private float Distance(System.Drawing.PointF start, System.Drawing.PointF end)
		{

			return (float)Math.Sqrt(Math.Pow(end.X - start.X, 2) + Math.Pow(end.Y - start.Y, 2));

		}

		/// <summary>
		/// Finds the point at the given angle from the centre using the polar form r² = b² / (1 −
		/// e²cos²θ), where e = √(a²−b²)/a. For a = 2, b = 1, θ = 0: e² = 0.75 and r² = 4, giving
		/// (cx+2, cy).
		/// </summary>
		private System.Drawing.PointF GetEllipsePoint(float angle, System.Drawing.PointF center, float radiusX, float radiusY)
		{

			float distance = (float)Math.Sqrt(Math.Pow(radiusY, 2) / (1 - Math.Pow(Math.Sqrt(Math.Pow(radiusX, 2) - Math.Pow(radiusY, 2))/radiusX, 2) * Math.Pow(Math.Cos(angle), 2)));

			float x = center.X + (float)Math.Cos(angle) * distance;

			float y = center.Y + (float)Math.Sin(angle) * distance;

			return new System.Drawing.PointF(x, y);
			 
		}

		enum Corner
		{
			TopLeft,
			TopRight,
			BottomRight,
			BottomLeft
		}

		/// <summary>
		/// Pairs an enlarged ellipse with the factor it was scaled by; empty bounds with scale 1
		/// mean no fit.
		/// </summary>
		class FitResult
		{
			System.Drawing.RectangleF bounds;

			float scale;

			internal FitResult(System.Drawing.RectangleF bounds, float scale)
			{

				this.bounds = bounds; this.scale = scale;

			}

			internal System.Drawing.RectangleF Bounds
			{
				get
				{
					return bounds;
				}
			}
			internal float Scale
			{
				get
				{
					return scale;
				}
			}
		}

		/// <summary>
		/// Measures how far the ellipse must grow, about the focus, to reach one corner of area.
		/// The line from the corner to the focus meets the ellipse twice, and the point nearer the
		/// corner is kept. Scale is the horizontal distance from the focus to the area edge over
		/// the horizontal distance from the focus to that point.
		/// </summary>
		private FitResult FitToCorner(System.Drawing.RectangleF ellipse, System.Drawing.PointF center, System.Drawing.PointF focus, System.Drawing.RectangleF area, Corner corner)
		{

			System.Drawing.PointF cornerPoint = System.Drawing.PointF.Empty;

			float distance = 0.0f;
			 

			// Left corners measure from focus.X to area.Left and right corners to area.Right; top
			// and bottom corners share the same horizontal distance.
			switch (corner)
			{
				case Corner.TopLeft:

					cornerPoint = new System.Drawing.PointF(area.Left, area.Top);

					distance = (focus.X - area.Left);


					break;
				case Corner.TopRight:

					cornerPoint = new System.Drawing.PointF(area.Right, area.Top);

					distance = (area.Right - focus.X);

					break;
				case Corner.BottomRight:

					cornerPoint = new System.Drawing.PointF(area.Right, area.Bottom);

					distance = (area.Right - focus.X);

					break;
				case Corner.BottomLeft:

					cornerPoint = new System.Drawing.PointF(area.Left, area.Bottom);

					distance = (focus.X - area.Left);

					break;
			}

			float[] line = this.GetLine(cornerPoint, focus);

			float[] intersections = this.IntersectLine((ellipse.Width / 2), ellipse.Height / 2, center, line);

			System.Drawing.PointF first = new System.Drawing.PointF(intersections[0], (line[0] * intersections[0]) + line[1]);

			System.Drawing.PointF second = new System.Drawing.PointF(intersections[1], (line[0] * intersections[1]) + line[1]);
			 

			float firstDistance = Distance(cornerPoint, first);

			float secondDistance = Distance(cornerPoint, second);


			System.Drawing.PointF nearest;

			if (firstDistance < secondDistance)
				nearest = first;
			else
				nearest = second;
			 

			// For example, focus.X 50 and area.Left 0 give a distance of 50; a nearest
			// intersection at x 30 then gives 50 / 20 = 2.5.
			float scale = distance / Math.Abs(focus.X - nearest.X);

			// Only enlargement is tried; a scale of 1 or less leads to the empty result.
			if (scale > 1)
			{

				float height = ellipse.Height * scale;

				float width = (ellipse.Width * scale);
				 

				// Grows the ellipse about its centre first.
				float left = ellipse.X - ((width - ellipse.Width) / 2);

				float top = ellipse.Y - ((height - ellipse.Height) / 2);

				float focusOffsetX = focus.X - ellipse.X;

				float focusOffsetY = focus.Y - ellipse.Y;

				float ratioX = focusOffsetX / ellipse.Width;

				float ratioY = focusOffsetY / ellipse.Height;
				 

				System.Drawing.PointF scaledFocus = new System.Drawing.PointF(left + (width * ratioX), top + (height * ratioY));
				 

				// Then shifts it so the focus stays put, which makes the scaling about the focus.
				// With X 0, width 100, focus.X 20 and scale 2: left is −50, scaledFocus.X is −50 +
				// 200×0.2 = −10, and left becomes −50 − (−10 − 20) = −20, keeping 20 at 0.2 of the
				// new width.
				left -= (scaledFocus.X - focus.X);

				top -= (scaledFocus.Y - focus.Y);
				 

				System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
				 

				// The scale is passed as the pen width, so corners within that outline tolerance
				// count as covered; a candidate that fails the check falls through to the empty
				// result.
				if (this.CoversRectangle(bounds, area, scale))
					return new FitResult(bounds, scale);


			}

			return new FitResult(System.Drawing.RectangleF.Empty, 1);

		}

		/// <summary>
		/// Returns true only when each of the four corners of area lies inside the flattened
		/// ellipse or on its outline drawn with a pen of penWidth.
		/// </summary>
		private bool CoversRectangle(System.Drawing.RectangleF ellipse, System.Drawing.RectangleF area, float penWidth)
		{

			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

			path.AddEllipse(ellipse);


			path.Flatten();

			System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Red, penWidth);


			if (path.IsVisible(new System.Drawing.PointF(area.Left, area.Top)) || path.IsOutlineVisible(new System.Drawing.PointF(area.Left, area.Top), pen))
				if (path.IsVisible(new System.Drawing.PointF(area.Right, area.Top)) || path.IsOutlineVisible(new System.Drawing.PointF(area.Right, area.Top), pen))
					if (path.IsVisible(new System.Drawing.PointF(area.Right, area.Bottom)) || path.IsOutlineVisible(new System.Drawing.PointF(area.Right, area.Bottom), pen))
						if (path.IsVisible(new System.Drawing.PointF(area.Left, area.Bottom)) || path.IsOutlineVisible(new System.Drawing.PointF(area.Left, area.Bottom), pen))
							return true;


			return false;

		}


		/// <summary>
		/// Returns the candidate with the smallest width among those with non-empty bounds. Ties
		/// keep the earlier candidate, and the result is null when all are empty.
		/// </summary>
		private FitResult SelectSmallest(params FitResult[] results)
		{

			FitResult best = null;
			 

			for (int i = 0; i < results.Length; i++)
			{

				System.Drawing.RectangleF bounds = results[i].Bounds;

				if (!bounds.IsEmpty)
				{

					if (best != null && !(results[i].Bounds.Width < best.Bounds.Width))
						continue;
					 

					best = results[i];


				}
			}

			return best;

		}


		/// <summary>
		/// Yields the next stop while bouncing back and forth through the scaled stops. The
		/// direction flips at either end, and next supplies the colour and opacity. Step is
		/// whichever stop's Scale holds the gap between index and next, since each Scale is the gap
		/// to its predecessor. With positions 1, 0.75, 0.5 (Scales 0, 0.25, 0.25), starting at the
		/// last index and going backwards, the returned positions are 0.25, 0, then −0.25.
		/// </summary>
		private GradientStop NextReflectedStop(GradientStop current, List<GradientStop> sourceStops, ref int index, ref bool backwards)
		{


			// A single stop has no gap to walk, so position −1 ends the caller's loop at once.
			if (sourceStops.Count == 1)
				return new GradientStop(-1, sourceStops[0].Opacity, sourceStops[0].Color);

			if (index == 0 && backwards != false)
				backwards = false;
			else if (index == sourceStops.Count - 1 && backwards != true)
				backwards = true;


			GradientStop next = sourceStops[index + (backwards == true ? -1 : 1)];

			GradientStop step = sourceStops[index + (backwards == true ? 0 : 1)];


			index = index + (backwards == true ? -1 : 1);


			return new GradientStop(current.Position - step.Scale, next.Opacity, next.Color);

		}

		/// <summary>
		/// Yields the next stop while cycling forward through the scaled stops. After the last stop
		/// it jumps to the first at the same position, which makes a hard colour edge; otherwise
		/// the position drops by the next stop's gap.
		/// </summary>
		private GradientStop NextRepeatedStop(GradientStop current, List<GradientStop> sourceStops, ref int index)
		{


			if (sourceStops.Count == 1)
				return new GradientStop(-1, sourceStops[0].Opacity, sourceStops[0].Color);

			if (index == sourceStops.Count - 1)
			{
				index = 0;


				GradientStop next = sourceStops[index];


				return new GradientStop(current.Position, next.Opacity, next.Color);
			}
			else
			{

				index = index + 1;

				GradientStop next = sourceStops[index];


				return new GradientStop(current.Position - next.Scale, next.Opacity, next.Color);
			}



		}

		/// <summary>
		/// Produces descending positions from 1 to 0, which CreateBrush reverses for a ColorBlend
		/// whose position 1 is the brush centre point and 0 the path boundary. Each offset maps to
		/// 1 − offset × 0.01 / scale, clamped at 0, so stops move toward the centre as the ellipse
		/// grows. Extra entries at 1 and 0 bracket the stops.
		/// </summary>
		private List<GradientStop> BuildStops(List<GradientStop> sourceStops, float scale)
		{


			List<GradientStop> result = new List<GradientStop>();


			// Reflect and Repeat are expanded only when fitting enlarged the ellipse (scale above
			// 1); otherwise Pad handles every mode.
			SpreadMethod mode = scale > 1 ? this.spreadMethod : SpreadMethod.Pad;
			 

			float step = 0.01f;

			GradientStop first = sourceStops[0];


			// For example, Offset 100 with scale 2 gives 100 × 0.005 = 0.5, so position 0.5; with
			// scale 1 it gives 0.
			step = step / scale;


			result.Add(new GradientStop(1, first.Opacity, first.Color));


			switch (mode)
			{

				case SpreadMethod.Pad:

					foreach (GradientStop stop in sourceStops)
					{


						float offset = Math.Min(1, stop.Offset * step);


						result.Add(new GradientStop(1 - offset, stop.Opacity, stop.Color));
						 

					}

					break;
				case SpreadMethod.Reflect:
				case SpreadMethod.Repeat:

					float previous = 1;

					List<GradientStop> scaledStops = new List<GradientStop>();



					foreach (GradientStop stop in sourceStops)
					{


						float stopOffset = Math.Min(1, stop.Offset * step);

						float position = 1 - stopOffset;

						GradientStop scaledStop = new GradientStop(position, stop.Opacity, stop.Color);

						// Scale stores the gap from the previous position, starting from 1; the
						// Next*Stop helpers subtract it to continue the pattern.
						scaledStop.Scale = previous - position;

						previous = position;


						scaledStops.Add(scaledStop);


						result.Add(scaledStop);

					}


					switch (mode)
					{
						case SpreadMethod.Reflect:


							bool backwards = true;

							// Reflection starts from the last scaled stop and moves backwards.
							int reflectIndex = sourceStops.Count - 1;


							GradientStop reflected = this.NextReflectedStop(result[result.Count - 1], scaledStops, ref reflectIndex, ref backwards);

							float reflectedPosition = reflected.Position;


							// Stops are generated until a position falls below 0; that stop is
							// dropped and the final entry at 0 takes its place.
							while (reflectedPosition >= 0)
							{
								result.Add(reflected);


								reflected = this.NextReflectedStop(result[result.Count - 1], scaledStops, ref reflectIndex, ref backwards);

								reflectedPosition = reflected.Position;
							}

							break;
						case SpreadMethod.Repeat:


							// Starting at the last index makes the first call wrap to the first
							// stop.
							int repeatIndex = sourceStops.Count - 1;


							GradientStop repeated = this.NextRepeatedStop(result[result.Count - 1], scaledStops, ref repeatIndex);

							float repeatedPosition = repeated.Position;


							while (repeatedPosition >= 0)
							{
								result.Add(repeated);


								repeated = this.NextRepeatedStop(result[result.Count - 1], scaledStops, ref repeatIndex);

								repeatedPosition = repeated.Position;
							}


							break;


					}


					break;
			}

			GradientStop last = result[result.Count - 1];


			// The closing entry repeats the last added colour at position 0, the path boundary.
			result.Add(new GradientStop(0, last.Opacity, last.Color));


			return result;
		}


		/// <summary>
		/// Needs target.Path. Returns null when no stops exist after href resolution, or when
		/// building the brush or setting its centre point throws.
		/// </summary>
		internal override System.Drawing.Brush CreateBrush(SvgShape shape, Globals_styleParameters target)
		{


			// Must run before the stop check and defaults below, so inherited values and stops are
			// in place.
			this.ResolveHref(this, shape);

			if (stops.Count == 0)
				return null;


			bool boundingBox = this.gradientUnits == GradientUnits.ObjectBoundingBox;


			// Unset centre and radius values default to 50%, and the focus falls back to the
			// resolved centre. The fields are overwritten, so later calls start from these values.
			this.centerX = this.centerX.HasValue ? new Dimension(this.centerX.Value, boundingBox) : new Dimension(50, Length.LengthUnit.Percent);

			this.centerY = this.centerY.HasValue ? new Dimension(this.centerY.Value, boundingBox) : new Dimension(50, Length.LengthUnit.Percent);

			this.radius = this.radius.HasValue ? new Length(this.radius.Value, boundingBox) : new Length(50, Length.LengthUnit.Percent);

			this.focusX = this.focusX.HasValue ? new Dimension(this.focusX.Value, boundingBox) : this.centerX;

			this.focusY = this.focusY.HasValue ? new Dimension(this.focusY.Value, boundingBox) : this.centerY;

			float cx, cy, rx, ry, fx, fy;

			System.Drawing.RectangleF bounds = target.Path.GetBounds();


			if (boundingBox)
			{



				// In bounding-box units, amounts are percentages of bounds; with bounds (10, 20,
				// 200, 100) and cx 50, cx = 10 + 200 × 50 / 100 = 110. The radius gives rx from
				// the width and ry from the height.
				cx = bounds.X + (bounds.Width * this.centerX.Value.Length.Amount / 100);

				cy = bounds.Y + (bounds.Height * this.centerY.Value.Length.Amount / 100);

				rx = bounds.Width * this.radius.Value.Amount / 100;

				ry = bounds.Height * this.radius.Value.Amount / 100;

				fx = bounds.X + (bounds.Width * this.focusX.Value.Length.Amount / 100);

				fy = bounds.Y + (bounds.Height * this.focusY.Value.Length.Amount / 100);


			}
			else
			{




				// In user space, percentages scale against the viewBox width or height; other
				// units are passed to ᜑ.ᜀ with 100 and the font size.
				cx = this.centerX.Value.Length.Unit != Length.LengthUnit.Percent ? ᜑ.ᜀ(this.centerX.Value, 100, target.FontSize) : (shape.ViewBox.Width * this.centerX.Value.Length.Amount / 100);

				cy = this.centerY.Value.Length.Unit != Length.LengthUnit.Percent ? ᜑ.ᜀ(this.centerY.Value, 100, target.FontSize) : (shape.ViewBox.Height * this.centerY.Value.Length.Amount / 100);


				// A single value feeds both rx and ry, so the ellipse is a circle; a percentage
				// uses the doubled diagonal radius.
				rx = ry = this.radius.Value.Unit == Length.LengthUnit.Percent ? (((this.GetDiagonalRadius(shape.ViewBox) * 2) * this.radius.Value.Amount / 100)) : ᜑ.ᜀ(this.radius.Value, 100, target.FontSize);


				fx = this.focusX.Value.Length.Unit != Length.LengthUnit.Percent ? ᜑ.ᜀ(this.focusX.Value, 100, target.FontSize) : (shape.ViewBox.Width * this.focusX.Value.Length.Amount / 100);

				fy = this.focusY.Value.Length.Unit != Length.LengthUnit.Percent ? ᜑ.ᜀ(this.focusY.Value, 100, target.FontSize) : (shape.ViewBox.Height * this.focusY.Value.Length.Amount / 100);

			}
			 

			// Only the focus at index 1 is read afterwards.
			System.Drawing.PointF[] points = new System.Drawing.PointF[] { new System.Drawing.PointF(0, 0), new System.Drawing.PointF(fx, fy) };
			 

			System.Drawing.RectangleF ellipse = new System.Drawing.RectangleF((cx - rx), (cy - ry), (rx * 2), ry * 2);


			// The gradient's own transforms are applied before the target's. Rectangles come back
			// as the axis-aligned bounds of the transformed rectangle, so a rotation yields the
			// enclosing box.
			if (this.transforms != null)
			{

				foreach (NorvoZo.ITransformAttribute transform in this.transforms)
				{


					points = transform.ApplyTransformation(points);

					ellipse = transform.ApplyTransformation(ellipse);


				}
			}


			if (target.Transforms != null)
			{


				foreach (NorvoZo.ITransformAttribute transform in target.Transforms)
				{


					points = transform.ApplyTransformation(points);

					ellipse = transform.ApplyTransformation(ellipse);


				}
			}


			// User-space geometry is scaled by shape.Scale and shifted by the first two viewBox
			// values; the focus moves the same way and fx, fy follow it.
			if (!boundingBox)
			{


				ellipse.X *= shape.Scale;

				ellipse.X += shape.ViewBoxValues[0];

				ellipse.Y *= shape.Scale;

				ellipse.Y += shape.ViewBoxValues[1];



				System.Drawing.RectangleF scaledSize = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, ellipse.Size);


				float[] scaleValues = new float[] { shape.Scale };


				scaledSize = new ScaleTransform(scaleValues).ApplyTransformation(scaledSize);


				ellipse.Width = scaledSize.Width;

				ellipse.Height = scaledSize.Height;
				 

				points[1].X *= shape.Scale;

				points[1].X += shape.ViewBoxValues[0];

				fx = points[1].X;


				points[1].Y *= shape.Scale;

				points[1].Y += shape.ViewBoxValues[1];

				fy = points[1].Y;


			}
			 

			this.ellipsePath = new System.Drawing.Drawing2D.GraphicsPath();

			this.ellipsePath.AddEllipse(ellipse);
			 

			System.Drawing.PointF focus = points[1];


			System.Drawing.PointF center = new System.Drawing.PointF(ellipse.X + (ellipse.Width / 2), ellipse.Y + (ellipse.Height / 2));

			// Each corner of the target path's bounds gives a candidate enlargement. The narrowest
			// covering one is used; otherwise the ellipse and a scale of 1 remain.
			FitResult topLeft = this.FitToCorner(ellipse, center, focus, bounds, Corner.TopLeft);

			FitResult topRight = this.FitToCorner(ellipse, center, focus, bounds, Corner.TopRight);

			FitResult bottomRight = this.FitToCorner(ellipse, center, focus, bounds, Corner.BottomRight);

			FitResult bottomLeft = this.FitToCorner(ellipse, center, focus, bounds, Corner.BottomLeft);


			FitResult best = this.SelectSmallest(topLeft, topRight, bottomRight, bottomLeft);


			float fitScale = 1;
			 

			if (best != null && !best.Bounds.IsEmpty)
			{

				ellipse = best.Bounds;

				fitScale = best.Scale;
				 

			}
			 

			this.brushPath = new System.Drawing.Drawing2D.GraphicsPath();
			 

			this.brushPath.AddEllipse(ellipse);
			 

			List<float> positions = new List<float>();

			List<System.Drawing.Color> colors = new List<System.Drawing.Color>();


			List<GradientStop> scaledStops = this.BuildStops(this.stops, fitScale);



			// When AlphaScale is present, its value over 255 becomes a factor applied to each
			// stop's Opacity; the product is the alpha passed to Color.FromArgb, which accepts
			// only 0 to 255.
			float opacity = !string.IsNullOrEmpty(((PaintDefinition)this).Source.AlphaScale) ? ᜑ.ᜀ(new string[] { ((PaintDefinition)this).Source.AlphaScale }) / 255f : 1;
			 

			// Reversed so positions run upward from 0 to 1, the order ColorBlend expects.
			for (int i = scaledStops.Count - 1; i >= 0; i--)
			{

				GradientStop stop = scaledStops[i];


				positions.Add(stop.Position);

				colors.Add(System.Drawing.Color.FromArgb((int)(opacity * stop.Opacity), stop.Color));
				 

			}
			 

			System.Drawing.Drawing2D.PathGradientBrush brush;

			try
			{

				brush = new System.Drawing.Drawing2D.PathGradientBrush(this.brushPath);
				 

				// The focus becomes the centre point, so blend position 1 lies there.
				brush.CenterPoint = focus;

			}
			catch
			{
				return null;
			}

			System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();

			blend.Positions = positions.ToArray();

			blend.Colors = colors.ToArray();


			brush.InterpolationColors = blend;
			 

			// Repeat and Reflect tile the brush; fallbackBrush gets blend.Colors[0], the boundary
			// colour at position 0.
			switch(this.spreadMethod)
			{

				case SpreadMethod.Repeat:

					this.fallbackBrush = new System.Drawing.SolidBrush(blend.Colors[0]);

					brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;

					break;

				case SpreadMethod.Reflect:

					brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;

					this.fallbackBrush = new System.Drawing.SolidBrush(blend.Colors[0]);

					break;


				case SpreadMethod.Pad:

					this.fallbackBrush = new System.Drawing.SolidBrush(blend.Colors[0]);

					break;
			}
			 

			return brush;

		}

	}



}
