/*
 * Generates feTurbulence noise into a bitmap. The constructor parses the frequency, octave, seed,
 * stitch and type attributes. RenderNoise first rebuilds the static lattice and gradient tables
 * through InitNoise. It then calls ComputeTurbulence once per channel for each pixel inside the
 * clip rectangle, and that method sums octaves of Noise2. The tables are static, so all instances
 * share them, and InitNoise must run before any sampling.
 */
using System;
using System.Drawing;
using System.Xml;
using NorvoZo;

namespace SvgFilters
{
	/// <summary>
	/// Implements the feTurbulence filter primitive.
	/// </summary>
	internal class TurbulenceFilter : FilterPrimitive
	{
		// Initializes the lattice and gradient tables from the seed value.
		private static void InitNoise(long lSeed)
		{
			// Both arrays hold 514 entries: a shuffled permutation of 0 to 255 followed by a copy
			// of the first 258 entries. Lattice index sums up to 510 therefore stay in range.
			s_lattice = new int[s_nBSize + s_nBSize + 2];
			s_gradient = new double[4][][];
			int i, j;

			for (i = 0; i < s_gradient.Length; i++)
			{
				s_gradient[i] = new double[s_nBSize + s_nBSize + 2][];

				for (j = 0; j < s_gradient[i].Length; j++)
					s_gradient[i][j] = new double[2];
			}

			double s;
			int k = 0;
			int nChannel;

			lSeed = ClampSeed(lSeed);
			for (nChannel = 0; nChannel < 4; nChannel++)
			{
				for (k = 0; k < s_nBSize; k++)
				{
					s_lattice[k] = k;

					for (long t = 0; t < (long)2; t++)
					{
						// Each draw becomes (r % 512 - 256) / 256, a value in [-1, 1). The pair is
						// then scaled to unit length.
						s_gradient[nChannel][k][t] = (double)((lSeed = NextRandom(lSeed)) % (s_nBSize + s_nBSize) - s_nBSize) / s_nBSize;
					}

					s = Math.Sqrt(s_gradient[nChannel][k][0] * s_gradient[nChannel][k][0] + s_gradient[nChannel][k][1] * s_gradient[nChannel][k][1]);
					s_gradient[nChannel][k][0] /= s;
					s_gradient[nChannel][k][1] /= s;
				}
			}

			// After the channel loop k is 256. This pass swaps positions 255 down to 1 with random
			// indices, continuing the same generator stream.
			while (--k != 0)
			{
				nChannel = s_lattice[k];
				s_lattice[k] = s_lattice[j = (int)((lSeed = NextRandom(lSeed)) % s_nBSize)];
				s_lattice[j] = nChannel;
			}

			// Copying the low entries into the upper half lets Noise2 add two masked indices
			// without masking the sum.
			for (k = 0; k < s_nBSize + 2; k++)
			{
				s_lattice[s_nBSize + k] = s_lattice[k];

				for (nChannel = 0; nChannel < 4; nChannel++)
					for (j = 0; j < 2; j++)
						s_gradient[nChannel][s_nBSize + k][j] = s_gradient[nChannel][k][j];
			}
		}

		/// <summary>
		/// Zero becomes 1, -5 becomes 6, and values above 2^31-2 are capped.
		/// </summary>
		private static long ClampSeed(long q)
		{
			// range check for seed
			if (q <= 0)
			{
				q = -(q % (s_nRandM - 1)) + 1;
			}

			if (q > s_nRandM - 1)
			{
				q = s_nRandM - 1;
			}

			return q;
		}

		/// <summary>
		/// Park–Miller step: 16807 * seed mod (2^31-1), computed with Schrage's split. A
		/// non-positive result is shifted up by the modulus.
		/// </summary>
		private static long NextRandom(long lSeed)
		{
			long result = s_nRandA * (lSeed % s_nRandQ) - s_nRandR * (lSeed / s_nRandQ);

			if (result <= 0)
				result += s_nRandM;
			return result;
		}

		#region Private Methods

		private static double SCurve(double dt)
		{
			return dt * dt * (3 - 2 * dt);
		}

		private static double Lerp(double t, double a, double b)
		{
			return a + t * (b - a);
		}

		private static double Noise2(int x, double[] v, StitchInfo z)
		{
			int
				nBox0, nBox1, nBoxB0, nBoxB1, nBot, nTop, nSum, nU, nV;

			double
				dResult,
					rx0, rx1, rz0, rz1, sz, sx, sy, tz, ty, qx, qy, qz;

			double[] q;

			// Adding 4096 keeps the coordinate positive, so the int cast floors it. rx0 is the
			// offset inside the cell and rx1 the offset from its right edge.
			double t = v[0] + s_nPerlinN;

			nBox0 = (int)t;
			nBox1 = nBox0 + 1;

			rx0 = t - (int)t;
			rx1 = rx0 - 1;

			t = v[1] + s_nPerlinN;

			nBoxB0 = (int)t;
			nBoxB1 = nBoxB0 + 1;

			rz0 = t - (int)t;
			rz1 = rz0 - 1;

			// Cells past the tile edge are pulled back by the wrap size, so opposite edges reuse
			// lattice points. A zeroed StitchInfo subtracts nothing.
			if (z != null)
			{
				if (nBox0 >= z.Width)
					nBox0 -= z.WrapWidth;
				if (nBox1 >= z.Width)
					nBox1 -= z.WrapWidth;
				if (nBoxB0 >= z.Height)
					nBoxB0 -= z.WrapHeight;
				if (nBoxB1 >= z.Height)
					nBoxB1 -= z.WrapHeight;
			}

			nBox0 = nBox0 & s_nBMask;
			nBox1 = nBox1 & s_nBMask;
			nBoxB0 = nBoxB0 & s_nBMask;
			nBoxB1 = nBoxB1 & s_nBMask;

			nBot = s_lattice[nBox0];
			nTop = s_lattice[nBox1];

			nU = s_lattice[nBot + nBoxB0];
			nV = s_lattice[nTop + nBoxB0];

			int nStart1 = s_lattice[nBot + nBoxB1];
			int nStart2 = s_lattice[nTop + nBoxB1];

			sx = SCurve(rx0);
			sz = SCurve(rz0);

			// Each corner's gradient is dotted with the offset to that corner. The four results
			// are blended along x with sx, then along y with sz.
			q = s_gradient[x][nU];

			qx = (rx0) * q[0] + (rz0) * q[1];
			q = s_gradient[x][nV];
			qy = rx1 * q[0] + (rz0) * q[1];

			tz = Lerp(sx, qx, qy);

			q = s_gradient[x][nStart1];
			qx = (rx0) * q[0] + (rz1) * q[1];

			q = s_gradient[x][nStart2];
			qy = rx1 * q[0] + (rz1) * q[1];

			ty = Lerp(sx, qx, qy);
			dResult = Lerp(sz, tz, ty);
			return dResult;
		}

		private static double ComputeTurbulence(int x, double[] v, double dBaseFrequencyX, double dBaseFrequencyY, int nOctaves, bool bFractalNoise,
			bool bStitched, double xOffset, double yOffset, double gwidth, double gheight)
		{
			// When stitching, b refers to the same object as a, so the values written into a reach
			// Noise2. Otherwise b stays a separate all-zero StitchInfo.
			StitchInfo a = new StitchInfo();
			StitchInfo b = new StitchInfo();
			double dResult;

			if (bStitched)
			{
				// Snaps the frequency to a whole number of cycles per tile, picking floor or
				// ceiling by the smaller ratio. For width 100 and frequency 0.053 the candidates
				// are 0.05 and 0.06; 1.06 beats 1.13, so 0.05 is used. A zero floor gives an
				// infinite ratio, so the ceiling is used.
				if (dBaseFrequencyX != 0.0)
				{
					double dfloorfx = Math.Floor(gwidth * dBaseFrequencyX) / gwidth;
					double dceilfx = Math.Ceiling(gwidth * dBaseFrequencyX) / gwidth;

					if (dBaseFrequencyX / dfloorfx < dceilfx / dBaseFrequencyX)
						dBaseFrequencyX = dfloorfx;
					else
						dBaseFrequencyX = dceilfx;
				}
				if (dBaseFrequencyY != 0.0)
				{
					double dfloorfy = Math.Floor(gheight * dBaseFrequencyY) / gheight;
					double dceilfy = Math.Ceiling(gheight * dBaseFrequencyY) / gheight;

					if (dBaseFrequencyY / dfloorfy < dceilfy / dBaseFrequencyY)
						dBaseFrequencyY = dfloorfy;
					else
						dBaseFrequencyY = dceilfy;
				}

				b = a;

				a.WrapWidth = (int)(gwidth * dBaseFrequencyX + 0.5);
				a.Width = (int)(xOffset * dBaseFrequencyX + s_nPerlinN + a.WrapWidth);
				a.WrapHeight = (int)(gheight * dBaseFrequencyY + 0.5);
				a.Height = (int)(yOffset * dBaseFrequencyY + s_nPerlinN + a.WrapHeight);
			}

			dResult = 0;

			double[] vv = new double[2];

			vv[0] = v[0] * dBaseFrequencyX;
			vv[1] = v[1] * dBaseFrequencyY;

			double ratio = 1;

			// Each octave doubles the frequency and halves the weight: 1, 1/2, 1/4. Turbulence
			// sums absolute values, while fractal noise keeps the sign.
			for (int nOctaveCount = 0; nOctaveCount < nOctaves; nOctaveCount++)
			{
				if (bFractalNoise)
				{
					dResult += Noise2(x, vv, b) / ratio;
				}
				else
				{
					dResult += Math.Abs(Noise2(x, vv, b)) / ratio;
				}

				vv[0] *= 2;
				vv[1] *= 2;
				ratio *= 2;

				// b is never null, so this always runs. Wrap sizes double with the frequency, and
				// each edge keeps a single 4096 offset.
				if (b != null)
				{
					a.WrapWidth *= 2;
					a.Width = 2 * a.Width - s_nPerlinN;
					a.WrapHeight *= 2;
					a.Height = 2 * a.Height - s_nPerlinN;
				}
			}

			return dResult;
		}

		#endregion

		#region StitchInfo Class
		internal class StitchInfo
		{
			public StitchInfo()
			{ }

			internal int WrapWidth;
			internal int WrapHeight;
			internal int Width;
			internal int Height;
		};

		#endregion

		/// <summary>Public constructor.</summary>
		internal TurbulenceFilter(XmlElement g)
			: base(g)
		{
			m_strName = "feTurbulence";

			string strAlpha = g.GetAttribute("baseFrequency");

			float[] dBaseFrequency = !string.IsNullOrEmpty(strAlpha)
				? ᜑ.ᜀ(0, strAlpha)
				: new float[1] { 0 };

			switch (dBaseFrequency.Length)
			{
				case 1:
					this.m_baseFrequency = new float[] { dBaseFrequency[0], dBaseFrequency[0] };
					break;
				case 2:
					this.m_baseFrequency = dBaseFrequency;
					break;
				default:
					this.m_baseFrequency = new float[] { 0, 0 };
					break;
			}

			string numOctaves = g.GetAttribute("numOctaves");

			int nNumOctaves = 0;

			// A missing or non-integer numOctaves leaves the default of one octave.
			if (!string.IsNullOrEmpty(numOctaves) && int.TryParse(numOctaves, out nNumOctaves))
			{
				this.m_nNumOctaves = nNumOctaves;
			}

			string strSeed = g.GetAttribute("seed");

			if (!string.IsNullOrEmpty(strSeed))
			{
				// Stored as a float and truncated when rendering, so a seed of 2.7 acts like 2.
				this.m_dSeed = ᜑ.gx(strSeed);
			}

			string strStitch = g.GetAttribute("stitchTiles");

			if (!string.IsNullOrEmpty(strStitch))
			{
				this.m_stitchMode = strStitch.Trim() == "stitch" ? StitchMode.Stitch : StitchMode.NoStitch;
			}

			string strType = g.GetAttribute("type");

			if (!string.IsNullOrEmpty(strType))
			{
				this.m_noiseType = strType.Trim() == "turbulence" ? NoiseType.Turbulence : NoiseType.FractalNoise;
			}
		}

		internal Bitmap Render(Bitmap ci1, RectangleF rectSurface, float dScale)
		{
			float dZoom = 2.1f;

			RectangleF rectReal = ToClipBounds(rectSurface, dScale);

			return RenderNoise(ci1, rectReal, dZoom);
		}

		private Bitmap RenderNoise(Bitmap bitmapSource, RectangleF rectReal, float dZoom)
		{
			InitNoise((long)this.m_dSeed);

			byte[] pixels = ᜑ.ᜀ(bitmapSource);
			byte[] pixelsResult = new byte[pixels.Length];

			int height = bitmapSource.Height;
			// Bytes per row; y is the row and x the 4-byte column within it.
			int nImageStrideH = pixelsResult.Length / bitmapSource.Height;

			for (int i = 0; i < pixelsResult.Length - 4; i += 4)
			{
				int y = i / nImageStrideH;
				// Row 0 is handled on its own because i % 0 would throw.
				int x = y > 0 ? (i % (y * nImageStrideH)) / 4 : i / 4;

				if (!rectReal.Contains(x, y))
					continue;

				double[] vectorPosition = new double[] { x, y };
				bool bFractalNoise = this.m_noiseType == NoiseType.FractalNoise;

				// Channel indices 2, 1, 0 and 3 pick separate gradient tables, so each byte gets
				// independent noise.
				float r = (float)ComputeTurbulence(2, vectorPosition, (double)(this.m_baseFrequency[0]), (double)(this.m_baseFrequency[1]),
					m_nNumOctaves, bFractalNoise, this.m_stitchMode == StitchMode.Stitch,
					(double)(rectReal.X), (double)(rectReal.Y), (double)(rectReal.Width), (double)(rectReal.Height));

				float g = (float)ComputeTurbulence(1, vectorPosition, (double)(this.m_baseFrequency[0]), (double)(this.m_baseFrequency[1]),
					m_nNumOctaves, bFractalNoise, this.m_stitchMode == StitchMode.Stitch,
					(double)(rectReal.X), (double)(rectReal.Y), (double)(rectReal.Width), (double)(rectReal.Height));

				float b = (float)ComputeTurbulence(0, vectorPosition, (double)(this.m_baseFrequency[0]), (double)(this.m_baseFrequency[1]),
					m_nNumOctaves, bFractalNoise, this.m_stitchMode == StitchMode.Stitch,
					(double)(rectReal.X), (double)(rectReal.Y), (double)(rectReal.Width), (double)(rectReal.Height));

				double a = ComputeTurbulence(3, vectorPosition, (double)(this.m_baseFrequency[0]), (double)(this.m_baseFrequency[1]),
					m_nNumOctaves, bFractalNoise, this.m_stitchMode == StitchMode.Stitch,
					(double)(rectReal.X), (double)(rectReal.Y), (double)(rectReal.Width), (double)(rectReal.Height));

				// Fractal values near [-1, 1] map to [0, 255] through (v*255+255)/2, so 0 becomes
				// 127.5. Turbulence is non-negative and is scaled by 255 directly.
				if (bFractalNoise)
				{
					pixelsResult[i] = ᜑ.ᜀ(((r * 255) + 255) / 2, dZoom);
					pixelsResult[i + 1] = ᜑ.ᜀ(((g * 255) + 255) / 2, dZoom);
					pixelsResult[i + 2] = ᜑ.ᜀ(((b * 255) + 255) / 2, dZoom);
					pixelsResult[i + 3] = (byte)(((a * 255) + 255) / 2);
				}
				else
				{
					pixelsResult[i] = ᜑ.ᜀ(r * 255, dZoom);
					pixelsResult[i + 1] = ᜑ.ᜀ(g * 255, dZoom);
					pixelsResult[i + 2] = ᜑ.ᜀ(b * 255, dZoom);
					pixelsResult[i + 3] = (byte)(a * 255);
				}
			}

			return ᜑ.ᜀ(pixelsResult, bitmapSource.Width, bitmapSource.Height);
		}

		#region Private Enums

		internal enum StitchMode
		{
			Stitch,
			NoStitch
		};

		internal enum NoiseType
		{
			FractalNoise,
			Turbulence
		};

		#endregion

		// Maximum value 2^31-1
		private static int s_nRandM = 2147483647;

		/// <summary>
		/// 127773 and 2836 are the quotient and remainder of (2^31-1) / 16807, as Schrage's method
		/// needs.
		/// </summary>
		private static int s_nRandA = 16807,
			s_nRandQ = 127773,
			s_nRandR = 2836;

		// array size
		private static int s_nBSize = 256;
		private static int s_nBMask = 255;
		private static int s_nPerlinN = 4096;
		private int m_nNumOctaves = 1;
		private StitchMode m_stitchMode = StitchMode.NoStitch;
		private NoiseType m_noiseType = NoiseType.Turbulence;
		private static int[] s_lattice;
		private static double[][][] s_gradient;
		private float[] m_baseFrequency;
		private float m_dSeed;
	}
}
