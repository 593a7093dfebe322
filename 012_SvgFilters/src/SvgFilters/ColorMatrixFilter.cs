/*
 * Applies an SVG feColorMatrix effect to a bitmap. The constructor reads the type and values
 * attributes into a mode and a number list, and fills in defaults for each mode when values is
 * absent. Process rounds the clip rectangle and dispatches on the mode. Each mode builds a 5x5
 * float matrix and passes it to ColorMatrix, which transforms every pixel inside the rectangle and
 * rebuilds a new bitmap. Modes whose values are unusable return the input bitmap unchanged.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using NorvoZo;

namespace SvgFilters
{
	internal class ColorMatrixFilter : FilterPrimitive
	{
		internal enum ColorMatrixType
		{
			Matrix,
			Saturate,
			HueRotate,
			LuminanceToAlpha
		}

		// private fields
		private ColorMatrixType _ColorMatrixType;
		/// <summary>
		/// Parsed numbers from the values attribute: 20 matrix entries for Matrix, one scalar for
		/// Saturate and HueRotate, and none for LuminanceToAlpha.
		/// </summary>
		private float[] values;

		// SVGColorMatrix Transformations
		private float[][] lumRGBToA = new float[][] {
			new float[] { 0.213f, 0.715f, 0.072f },
			new float[] { 0.213f, 0.715f, 0.072f },
			new float[] { 0.213f, 0.715f, 0.072f }
		};

		/// <summary>
		/// Added to lumRGBToA with a weight: the saturation factor in Saturate, or the cosine of
		/// the angle in HueRotate. lumRGBToA plus this table is exactly the identity.
		/// </summary>
		private float[][] hueRotateA = new float[][] {
			new float[] {  0.787f, -0.715f, -0.072f },
			new float[] { -0.213f,  0.285f, -0.072f },
			new float[] { -0.213f, -0.715f,  0.928f }
		};

		/// <summary>
		/// Weighted by the sine of the hue angle, and used only by HueRotate.
		/// </summary>
		private float[][] hueRotateB = new float[][] {
			new float[] { -0.213f, -0.715f,  0.928f },
			new float[] {  0.143f,  0.140f, -0.283f },
			new float[] { -0.787f,  0.715f,  0.072f },
		};

		internal ColorMatrixFilter(XmlElement element)
			: base(element)
		{
			m_strName = "feColorMatrix";

			string strType = element.GetAttribute("type");

			// When type is absent or empty, the field keeps its default value, Matrix.
			if (!String.IsNullOrEmpty(strType))
			{
				// Trimming lets padded values match. Any unrecognised type falls back to Matrix.
				switch (strType.Trim())
				{
					case "saturate":
						this._ColorMatrixType = ColorMatrixType.Saturate;
						break;

					case "hueRotate":
						this._ColorMatrixType = ColorMatrixType.HueRotate;
						break;

					case "luminanceToAlpha":
						this._ColorMatrixType = ColorMatrixType.LuminanceToAlpha;
						break;

					default:
						this._ColorMatrixType = ColorMatrixType.Matrix;
						break;
				}
			}

			string strValues = element.GetAttribute("values");

			if (!String.IsNullOrEmpty(strValues))
			{
				values = UnitsReader.ReadFloatArray(0, strValues);
			}
			else
			{
				// For Matrix, Saturate and HueRotate these defaults give the identity transform:
				// angle 0, saturation 1, or the 4x5 identity matrix. LuminanceToAlpha takes no
				// values.
				switch (this._ColorMatrixType)
				{
					case ColorMatrixType.HueRotate:
						this.values = new float[] { 0.0f };
						break;

					case ColorMatrixType.Saturate:
						this.values = new float[] { 1.0f };
						break;

					case ColorMatrixType.LuminanceToAlpha:
						this.values = new float[0];
						break;

					default:
						this.values = new float[]
						{
							1, 0, 0, 0, 0,
							0, 1, 0, 0, 0,
							0, 0, 1, 0, 0,
							0, 0, 0, 1, 0
						};
						break;
				}
			}
		}

		internal Bitmap Process(
			Bitmap image,
			RectangleF bounds,
			float resolution)
		{
			// Rounded to whole pixels because ColorMatrix tests integer pixel coordinates against
			// it.
			Rectangle clipBounds = Rectangle.Round(
				ToClipBounds(bounds, resolution));
			
			switch (this._ColorMatrixType)
			{
				case ColorMatrixType.Matrix:
					return this.Matrix(image, clipBounds);

				case ColorMatrixType.Saturate:
					return this.Saturate(image, clipBounds);

				case ColorMatrixType.HueRotate:
					return this.HueRotate(image, clipBounds);

				case ColorMatrixType.LuminanceToAlpha:
					return this.LuminanceToAlpha(image, clipBounds);

				default:
					return image;
			}
		}

		/// <summary>
		/// Applies the first four matrix rows to one pixel, giving new red, green, blue and alpha
		/// in that order.
		/// </summary>
		private byte[] Calculate(byte[] rgba, float[][] color)
		{
			byte[] x = new byte[4];

			x[0] = this.Calculate(rgba, color[0]);
			x[1] = this.Calculate(rgba, color[1]);
			x[2] = this.Calculate(rgba, color[2]);
			x[3] = this.Calculate(rgba, color[3]);

			return x;
		}

		/// <summary>
		/// Computes one output channel as the dot product of the row's first four weights with
		/// RGBA, plus the fifth entry as an offset scaled to 0-255, clamped to byte range. For
		/// example, row {0.5, 0, 0, 0, 0.1} with red 200 gives 100 + 25.5 = 125.5, which is stored
		/// as 125.
		/// </summary>
		private byte Calculate(byte[] rgba, float[] color)
		{
			float value = color[0] * rgba[0] +
				color[1] * rgba[1] +
				color[2] * rgba[2] +
				color[3] * rgba[3] +
				color[4] * 255;
			return (byte)Math.Max(0, Math.Min(255, value));
		}

		private Bitmap ColorMatrix(Bitmap image, Rectangle bounds, float[][] colors)
		{
			// Each pixel is four bytes, with byte 0 treated as blue and byte 2 as red. That is why
			// the channels are swapped into RGBA below and swapped back afterwards.
			byte[] bits = UnitsReader.ToByteArray(image);
			// The array starts all zero, so pixels outside bounds come out as zero bytes in the
			// new bitmap.
			byte[] result = new byte[bits.Length];

			int bytesPerRow = result.Length / image.Height;

			for (int i = 0; i <= result.Length - 4; i += 4)
			{
				int y = i / bytesPerRow;
				// For y > 0, i modulo y rows is the byte offset within row y. With 40 bytes per
				// row, i = 88 gives y = 2, 88 % 80 = 8, so x = 2.
				int x = y > 0 ? (i % (y * bytesPerRow)) / 4 : i / 4;

				if (!bounds.Contains(x, y)) 
					continue;

				byte[] rgba = new byte[4];

				rgba[0] = bits[i + 2];
				rgba[1] = bits[i + 1];
				rgba[2] = bits[i];
				rgba[3] = bits[i + 3];

				rgba = this.Calculate(rgba, colors);

				result[i] = rgba[2];
				result[i + 1] = rgba[1];
				result[i + 2] = rgba[0];
				result[i + 3] = rgba[3];
			}

			return UnitsReader.ToBitmap(result, image.Width, image.Height);
		}

		private Bitmap Matrix(
			Bitmap image, Rectangle bounds)
		{
			// Only a complete 4x5 list is used. Any other count returns the input untouched.
			if (this.values.Length == 20)
			{
				float a = this.values[0], b = this.values[1], c = this.values[2],
				g = this.values[3], h = this.values[4], i = this.values[5],
				m = this.values[6], n = this.values[7], o = this.values[8],
				s = this.values[9], t = this.values[10], w = this.values[11],
				x = this.values[12], y = this.values[13], z = this.values[14],
				ab = this.values[15], ac = this.values[16], ad = this.values[17],
				ae = this.values[18], af = this.values[19];

				// Built row-major: each group of five values becomes one output channel's weights
				// for R, G, B and A, plus an offset. The fifth row pads the matrix to 5x5.
				float[][] matrix = new float[][]
					{
					new float[] { a, b, c, g, h },
					new float[] { i, m, n, o, s },
					new float[] { t, w, x, y, z },		
					new float[] { ab, ac, ad, ae, af },
					new float[] { 0, 0, 0, 0, 1 },
					};

				return this.ColorMatrix(image, bounds, matrix);
			}
			else
			{
				return image;
			}
		}

		private float GetValues(int i, int j, float scalar)
		{
			// For s = 0 this is just lumRGBToA, so all three colour channels get the same weighted
			// grey. For s = 1 the result is the identity.
			return lumRGBToA[i][j] + hueRotateA[i][j] * (float)scalar;
		}

		private Bitmap Saturate(
			Bitmap image, Rectangle bounds)
		{
			if (this.values.Length > 0)
			{
				float s = this.values[0];

				float a11 = this.GetValues(0, 0, s);
				float a12 = this.GetValues(0, 1, s);
				float a13 = this.GetValues(0, 2, s);
				float a21 = this.GetValues(1, 0, s);
				float a22 = this.GetValues(1, 1, s);
				float a23 = this.GetValues(1, 2, s);
				float a31 = this.GetValues(2, 0, s);
				float a32 = this.GetValues(2, 1, s);
				float a33 = this.GetValues(2, 2, s);

				float[][] matrix = new float[][]
					{
					new float[] { a11, a12, a13, 0, 0 },
					new float[] { a21, a22, a23, 0, 0 },
					new float[] { a31, a32, a33, 0, 0 },		
					new float[] { 0, 0, 0, 1, 0 },
					new float[] { 0, 0, 0, 0, 1 },
					};

				return this.ColorMatrix(image, bounds, matrix);
			}
			else
			{
				return image;
			}
		}

		private float GetValues2(int i, int j, float scalar)
		{
			// The angle is in degrees. At 0 this reduces to lumRGBToA + hueRotateA, which is the
			// identity; at 90 it is lumRGBToA + hueRotateB.
			return
				(float)(
				lumRGBToA[i][j] + 
				Math.Cos(scalar * Math.PI / 180) * hueRotateA[i][j] +
				Math.Sin(scalar * Math.PI / 180) * hueRotateB[i][j]);
		}

		private Bitmap HueRotate(
			Bitmap image, Rectangle bounds)
		{
			if (this.values.Length > 0)
			{
				float s = this.values[0];

				float a11 = this.GetValues2(0, 0, s);
				float a12 = this.GetValues2(0, 1, s);
				float a13 = this.GetValues2(0, 2, s);
				float a21 = this.GetValues2(1, 0, s);
				float a22 = this.GetValues2(1, 1, s);
				float a23 = this.GetValues2(1, 2, s);
				float a31 = this.GetValues2(2, 0, s);
				float a32 = this.GetValues2(2, 1, s);
				float a33 = this.GetValues2(2, 2, s);

				float[][] matrix = new float[][]
					{
					new float[] { a11, a12, a13, 0, 0 },
					new float[] { a21, a22, a23, 0, 0 },
					new float[] { a31, a32, a33, 0, 0 },		
					new float[] { 0, 0, 0, 1, 0 },
					new float[] { 0, 0, 0, 0, 1 },
					};

				return this.ColorMatrix(image, bounds, matrix);
			}
			else
			{
				return image;
			}
		}

		private Bitmap LuminanceToAlpha(
			Bitmap image, Rectangle bounds)
		{
			// Weights of red, green and blue summed into the new alpha. The three colour rows are
			// zero, so the colour channels become 0.
			float R = 0.2125f;
			float G = 0.7154f;
			float B = 0.0721f;

			float[][] matrix = new float[][]
				{
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { 0, 0, 0, 0, 0 },
				new float[] { R, G, B, 0, 0 },
				new float[] { 0, 0, 0, 0, 1 },
				};

			return this.ColorMatrix(image, bounds, matrix);
		}
	}
}
