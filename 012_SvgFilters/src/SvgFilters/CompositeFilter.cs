using System.Drawing;
using System.Xml;
using NorvoZo;

namespace SvgFilters
{
	/// <summary>
	/// Implements the feComposite filter primitive.
	/// </summary>
	internal class CompositeFilter : FilterPrimitive
	{
		/// <summary>Empty constructor.</summary>
		internal CompositeFilter()
		{
		}

		/// <summary>Public constructor</summary>
		internal CompositeFilter(XmlElement xel)
			: base(xel)
		{
			m_strName = "feComposite";

			string strOp = xel.GetAttribute("operator");
			string k1 = xel.GetAttribute("k1");
			string k2 = xel.GetAttribute("k2");
			string k3 = xel.GetAttribute("k3");
			string k4 = xel.GetAttribute("k4");
			this.m_strIn2 = xel.GetAttribute("in2");

			// Each coefficient defaults to 0 when its attribute is absent or empty, so an
			// arithmetic composite with no k values yields all-zero pixels.
			this.m_k1 = !string.IsNullOrEmpty(k1) ? ᜑ.gx(k1) : 0.0f;
			this.m_k2 = !string.IsNullOrEmpty(k2) ? ᜑ.gx(k2) : 0.0f;
			this.m_k3 = !string.IsNullOrEmpty(k3) ? ᜑ.gx(k3) : 0.0f;
			this.m_k4 = !string.IsNullOrEmpty(k4) ? ᜑ.gx(k4) : 0.0f;

			if (!string.IsNullOrEmpty(strOp))
			{
				// Any value not listed, including "over" or an unknown word, leaves m_operator at
				// its default Over.
				switch (strOp)
				{
					case "in":
						this.m_operator = CompositeOperator.In;
						break;
					case "out":
						this.m_operator = CompositeOperator.Out;
						break;
					case "atop":
						this.m_operator = CompositeOperator.Atop;
						break;
					case "xor":
						this.m_operator = CompositeOperator.Xor;
						break;
					case "arithmetic":
						this.m_operator = CompositeOperator.Arithmetic;
						break;
				}
			}
		}

		#region Public Properties

		internal string SecondInputName
		{
			get { return this.m_strIn2; }
		}

		// Represents the kind of composite operation that is to be performed.
		internal enum CompositeOperator
		{
			Over,
			In,
			Out,
			Atop,
			Xor,
			Arithmetic
		};

		#endregion

		#region Protected Methods

		internal Bitmap Render(Bitmap ci1, Bitmap ci2,
			RectangleF rectSurface, float dScale)
		{
			// get scaling factor
			float dScale2 = ci1 != ci2
				? 2.1f
				: 2.1f;

			// When both inputs are the same bitmap the result is a plain copy and no operator is
			// applied.
			if (ci1 == ci2)
				return new Bitmap(ci2);

			ToClipBounds(rectSurface, dScale);

			switch (this.m_operator)
			{
				case CompositeOperator.In:

					return ComposeIn(ci1, ci2, rectSurface);

				case CompositeOperator.Out:

					return ComposeOut(ci1, ci2);

				case CompositeOperator.Atop:

					return ComposeAtop(ci1, ci2, dScale2);

				case CompositeOperator.Xor:

					return ComposeXor(ci1, ci2, dScale2);

				case CompositeOperator.Arithmetic:

					return ComposeArithmetic(ci1, ci2, dScale2);

				default:

					// "over"
					return ComposeOver(ci1, ci2, dScale2, rectSurface);
			}
		}

		#region Private Methods
		private Bitmap ComposeIn(Bitmap ci1, Bitmap ci2,
			RectangleF rectSurface)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;
			byte[] pixelsResult = new byte[nLength];

			// The loop stops one pixel short of the end, so the last four bytes of the result stay
			// zero (transparent).
			for (int i = 0; i < nLength - 4; i += 4)
			{
				byte bB = pixels1[i];
				byte bG = pixels1[i + 1];
				byte bR = pixels1[i + 2];
				byte bA = pixels1[i + 3];
				byte bA2 = pixels2[i + 3];

				pixelsResult[i] = bB;
				pixelsResult[i + 1] = bG;
				pixelsResult[i + 2] = bR;

				// A = A1 * A2
				pixelsResult[i + 3] = (byte)(bA * (bA2 / 255f));
			}

			return ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);
		}

		private Bitmap ComposeOut(Bitmap ci1, Bitmap ci2)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;
			byte[] pixelsResult = new byte[nLength];

			for (int i = 0; i < nLength - 4; i += 4)
			{
				byte bA = pixels1[i + 3];
				byte bA2 = pixels2[i + 3];

				// if destination alpha is 255 - return black transparency
				if (bA2 == 255 || bA == 0)
					continue;

				pixelsResult[i] = pixels1[i];
				pixelsResult[i + 1] = pixels1[i + 1];
				pixelsResult[i + 2] = pixels1[i + 2];

				// A = A1 * (1 - A2)
				pixelsResult[i + 3] = bA2 == 0
					? bA
					: (byte)(bA * (1f - bA2 / 255f));
			}

			return ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);
		}

		private Bitmap ComposeAtop(Bitmap ci1, Bitmap ci2, float dScale)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;
			byte[] pixelsResult = new byte[nLength];

			for (int i = 0; i < nLength - 4; i += 4)
			{
				byte bA2 = pixels2[i + 3];

				// destination alpha == transparent
				if (bA2 <= 0)
					continue;

				// source alpha
				float dAlpha1 = pixels1[i + 3] / 255f;
				// destination alpha
				float dAlpha2 = pixels2[i + 3] / 255f;

				// Background is weighted by its own alpha and the source by one minus its alpha in
				// BlendPixel.
				float dAlphaB = dAlpha2;
				float dAlphaA = 1.0f - dAlpha1;

				// ca = F(ar, ag, ab) * As * Ab + G(br, bg, bb) * Bs * Bb
				// get pixel
				byte[] destPixel = BlendPixel(pixels1, pixels2, i,
					dAlphaB, dAlphaA, dScale);

				pixelsResult[i] = destPixel[0];
				pixelsResult[i + 1] = destPixel[1];
				pixelsResult[i + 2] = destPixel[2];

				// A = A2
				pixelsResult[i + 3] = bA2;
			}

			return ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);
		}

		private Bitmap ComposeXor(Bitmap ci1, Bitmap ci2, float dScale)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;
			byte[] pixelsResult = new byte[nLength];

			for (int i = 0; i < nLength - 4; i += 4)
			{
				byte bA1 = pixels1[i + 3];
				byte bA2 = pixels2[i + 3];

				// Two opaque pixels cancel each other, and two transparent ones give nothing, so
				// both cases keep the zeroed result.
				if (bA1 == 255 && bA2 == 255)
					continue;

				if (bA1 <= 0 && bA2 <= 0)
					continue;

				// source and destination both visible
				if (bA1 > 0 && bA2 > 0)
				{
					// source alpha
					float dAlpha1 = pixels1[i + 3] / 255f;
					// destination alpha
					float dAlpha2 = pixels2[i + 3] / 255f;

					float dAlphaA = 1.0f - dAlpha2;
					float dAlphaB = 1.0f - dAlpha1;

					// ca = F(ar, ag, ab) * As * Ab + G(br, bg, bb) * Bs * Bb
					// get pixel
					byte[] destPixel = BlendPixel(
						pixels1, pixels2, i,
						dAlphaA, dAlphaB, dScale);

					pixelsResult[i] = destPixel[0];
					pixelsResult[i + 1] = destPixel[1];
					pixelsResult[i + 2] = destPixel[2];

					if (bA1 > 0)
						pixelsResult[i + 3] = destPixel[3];
				}
				else if (bA1 > 0)
				{
					pixelsResult[i] = pixels1[i];
					pixelsResult[i + 1] = pixels1[i + 1];
					pixelsResult[i + 2] = pixels1[i + 2];
					pixelsResult[i + 3] = bA1;
				}
				else
				{
					pixelsResult[i] = pixels2[i];
					pixelsResult[i + 1] = pixels2[i + 1];
					pixelsResult[i + 2] = pixels2[i + 2];
					pixelsResult[i + 3] = bA2;
				}
			}

			return ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);
		}

		// "over"
		internal static Bitmap ComposeOver(Bitmap ci1, Bitmap ci2, float dScale, RectangleF rectSurface)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;
			byte[] pixelsResult = new byte[nLength];

			// Source is weighted 1 and background 1 - A1; for example A1 = 255 makes BlendPixel
			// return the source pixel unchanged.
			for (int i = 0; i < nLength - 4; i += 4)
			{
				// source alpha
				float dAlpha1 = pixels1[i + 3] / 255f;
				// destination alpha
				float dAlpha2 = 1.0f - dAlpha1;

				// ca = F(ar, ag, ab) * As * Ab + G(br, bg, bb) * Bs * Bb
				// get pixel
				byte[] destPixel = BlendPixel(pixels1, pixels2, i, 1.0f, dAlpha2, dScale);

				pixelsResult[i] = destPixel[0];
				pixelsResult[i + 1] = destPixel[1];
				pixelsResult[i + 2] = destPixel[2];
				pixelsResult[i + 3] = destPixel[3];
			}

			return ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);
		}

		private Bitmap ComposeArithmetic(Bitmap ci1, Bitmap ci2, float dScale)
		{
			// get pixel for source graphic image
			byte[] pixels1 = ᜑ.ᜀ(ci1);

			// get pixels for background image
			byte[] pixels2 = ᜑ.ᜀ(ci2);

			int nLength = pixels2.Length;

			byte[] pixelsResult = new byte[nLength];

			// The freshly allocated array is discarded; ArithmeticPixels allocates its own result
			// with the length of the first image.
			pixelsResult = ArithmeticPixels(pixels1, pixels2, dScale);

			Bitmap bmpResult = ᜑ.ᜀ(pixelsResult, ci1.Width, ci1.Height);

			return bmpResult;
		}

		private byte[] ArithmeticPixels(byte[] pixels1, byte[] pixels2, float dScale)
		{
			byte[] pixelsResult = new byte[pixels1.Length];

			// Unlike the other operators this loop covers every pixel, so both byte arrays must be
			// at least as long as the first.
			for (int i = 0; i < pixelsResult.Length; i += 4)
			{
				// source alpha
				float dAlpha2 = pixels1[i + 3];
				// destination alpha
				float dAlpha1 = pixels2[i + 3];

				// Alpha values here are 0..255, not normalised, and colours become premultiplied
				// values in the same range.
				if (dAlpha1 <= 0 && dAlpha2 <= 0)
					continue;

				// [Ra, Ga, Ba, Aa] = [R1, G1, B1, A1] x alpha1 = [R1 x alpha1, G1 x alpha1, B1 x alpha1, A1 x alpha2]
				// [Rb, Gb, Bb, Ab] = [R2, G2, B2, A2] x alpha2 = [R2 x alpha2, G2 x alpha2, B2 x alpha2, A2 x alpha2]

				float
					r2 = pixels1[i] * dAlpha2 / 255f, g2 = pixels1[i + 1] * dAlpha2 / 255f, b2 = pixels1[i + 2] * dAlpha2 / 255f;

				float
					// destination pixel B
					r1 = pixels2[i] * dAlpha1 / 255f,
					// destination pixel G
					g1 = pixels2[i + 1] * dAlpha1 / 255f,
					// destination pixel R
					b1 = pixels2[i + 2] * dAlpha1 / 255f;

				// The channel value is divided by this alpha to undo premultiplication; an alpha
				// of 0 here gives a float division by zero before the byte cast.
				float dAlpha = ArithmeticValue(dAlpha2, dAlpha1);

				pixelsResult[i + 3] = (byte)dAlpha;
				// destination alpha = * k1 * alpha1 * alpha2 + k2 * alpha1 + k3 * alpha2 + k4
				pixelsResult[i] = (byte)(ArithmeticValue(r2, r1) * 255f / dAlpha);
				// destination blue =  * k1 * B1 * B2 + k2 * B1 + k3 * B2 + k4
				pixelsResult[i + 1] = (byte)(ArithmeticValue(g2, g1) * 255f / dAlpha);
				// destination green =  * k1 * G1 * G2 + k2 * G1 + k3 * G2 + k4
				pixelsResult[i + 2] = (byte)(ArithmeticValue(b2, b1) * 255f / dAlpha);
				// destination red =  * k1 * R1 * R2 + k2 * R1 + k3 * R2 + k4
			}

			return pixelsResult;
		}

		private float ArithmeticValue(float alpha, float dAlpha2)
		{
			// destination alpha =  * k1 * alpha1 * alpha2 + k2 * alpha1 + k3 * alpha2 + k4
			float dAlpha = (this.m_k1 / 255) * alpha * dAlpha2 + this.m_k2 * alpha + this.m_k3 * dAlpha2 + this.m_k4 * 255f;

			// The result is clamped to 0..255 so the byte casts that follow cannot wrap.
			if (dAlpha < 0)
				return 0;

			if (dAlpha > 255)
				return 255;

			return dAlpha;
		}

		// destination pixel = (dAlphaa * A1 * C1 + dAlphab * A2 * C2) / (dAlphaa * A1 + dAlphab * A2)
		private static byte[] BlendPixel(byte[] pict1, byte[] pict2, int i, float dAlphaa, float dAlphab, float k)
		{
			// Pixel layout is B, G, R, A in four consecutive bytes.
			byte[] destPixel = new byte[4];

			// source pixel Ba
			byte Ba = pict1[i];
			// source pixel Ga
			byte Ga = pict1[i + 1];
			// source pixel Ra
			byte Ra = pict1[i + 2];
			// source alpha
			byte alpha1 = pict1[i + 3];

			// destination alpha
			byte dAlpha2 = pict2[i + 3];

			// 255 - source alpha
			float alpha2 = 255 - alpha1;

			// if source is opaque or destination alpha = 0
			if (alpha2 == 0 || dAlpha2 == 0)
			{
				// return source pixel
				destPixel[0] = Ba;
				destPixel[1] = Ga;
				destPixel[2] = Ra;
				destPixel[3] = (byte)(alpha1 * dAlphaa);
				return destPixel;
			}

			// destination pixel B
			byte Bb = pict2[i];
			// destination pixel G
			byte Gb = pict2[i + 1];
			// destination pixel R
			byte Rb = pict2[i + 2];

			if (alpha1 == 0)
			{
				// return destination pixel
				destPixel[0] = Bb;
				destPixel[1] = Gb;
				destPixel[2] = Rb;
				destPixel[3] = dAlpha2;
				return destPixel;
			}

			// normalize values
			float Ran = Ra / 255f;
			float Gan = Ga / 255f;
			float Ban = Ba / 255f;
			float Aan = alpha1 / 255f;

			float Rbn = Rb / 255f;
			float Gbn = Gb / 255f;
			float Bbn = Bb / 255f;
			float Abn = dAlpha2 / 255f;

			// Combined coverage; the colour sums below are divided by it, so the early returns
			// above prevent the zero-alpha cases from reaching this division.
			float rAlpha = dAlphaa * Aan + dAlphab * Abn;

			// ca = F(ar, ag, ab) * As * Ab + G(br, bg, bb) * Bs * Bb
			float Bc = 255 * ((1 / rAlpha) * (dAlphaa * Aan * Ban + dAlphab * Abn * Bbn));
			float Gc = 255 * ((1 / rAlpha) * (dAlphaa * Aan * Gan + dAlphab * Abn * Gbn));
			float Rc = 255 * ((1 / rAlpha) * (dAlphaa * Aan * Ran + dAlphab * Abn * Rbn));

			// Alpha is converted back to 0..255 before being passed through with the same factor
			// as the colours.
			rAlpha *= 255f;

			destPixel[0] = (byte)ᜑ.ᜀ(Bc, k);
			destPixel[1] = (byte)ᜑ.ᜀ(Gc, k);
			destPixel[2] = (byte)ᜑ.ᜀ(Rc, k);
			destPixel[3] = (byte)ᜑ.ᜀ(rAlpha, k);

			return destPixel;
		}

		#endregion

		#endregion

		private string m_strIn2 = "SourceGraphic";
		private float m_k1;
		private float m_k2;
		private float m_k3;
		private float m_k4;
		private CompositeOperator m_operator;
	}
}
