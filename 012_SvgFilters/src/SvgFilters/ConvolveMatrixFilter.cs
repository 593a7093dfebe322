/*
 * Applies an SVG feConvolveMatrix effect to a bitmap. The constructor parses order, kernelMatrix,
 * divisor, bias, target, edge mode, kernel unit length and preserveAlpha. It builds a
 * two-dimensional kernel only when the order fits the supplied numbers. Process computes the clip
 * rectangle, and Filter sums weighted neighbours for each pixel inside it. RealIndex resolves
 * neighbours that fall off the image according to the edge mode, and the output is written into a
 * fresh byte array and rebuilt as a new bitmap.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using NorvoZo;

namespace SvgFilters
{
	internal class ConvolveMatrixFilter : FilterPrimitive
	{
		internal enum EdgeModeValues
		{
			duplicate,
			wrap,
			none
		}

		// private fields
		private float divisor;
		private float bias;
		private int targetX;
		private int targetY;
		private EdgeModeValues EdgeMode;
		private bool preserveAlpha;
		/// <summary>
		/// Kernel width then height. Reset to 0,0 when no kernel could be built.
		/// </summary>
		private float[] orderArray = new float[] { 3, 3 };
		private float[][] kernelMatrix = new float[0][];
		private float[] kernelUnitLength = new float[2];

		internal ConvolveMatrixFilter(XmlElement element)
			: base(element)
		{
			m_strName = "feConvolveMatrix";

			string strOrder = element.GetAttribute("order");

			float[] arrOrder = !String.IsNullOrEmpty(strOrder) ?
				UnitsReader.ReadFloatArray(0, strOrder) : new float[] { 3 };

			// One number sets both dimensions, two are used as given, and more are cut to the
			// first two. An empty parse falls back to 3x3.
			switch (arrOrder.Length)
			{
				case 1:
					this.orderArray = new float[] { arrOrder[0], arrOrder[0] };
					break;

				case 2:
					this.orderArray = arrOrder;
					break;

				default:
					this.orderArray =
						arrOrder.Length > 2 ?
						new float[] { arrOrder[0], arrOrder[1] } :
						new float[] { 3, 3 };
					break;
			}

			string strKernelMatrix = element.GetAttribute("kernelMatrix");

			if (!String.IsNullOrEmpty(strKernelMatrix))
			{
				float[] arrKernelMatrix = UnitsReader.ReadFloatArray(0, strKernelMatrix);

				string strDivisor = element.GetAttribute("divisor");

				if (!String.IsNullOrEmpty(strDivisor))
				{
					this.divisor = UnitsReader.ParseFloat(strDivisor);
				}
				else
				{
					// Without a divisor attribute the kernel sum is used, so a kernel of nine 1s
					// divides by 9 and averages.
					for (int i = 0; i < arrKernelMatrix.Length; i++)
					{
						this.divisor += arrKernelMatrix[i];

					}
				}

				// A zero divisor, whether given or summed, becomes 1 so the division in Filter
				// stays defined.
				if(this.divisor == 0.0f)
					this.divisor = 1.0f;

				// The kernel is built only when both dimensions are at least 1 and their product
				// fits the list. The long cast keeps that product from overflowing int, and
				// numbers beyond width*height are ignored.
				if (this.orderArray[0] >= 1 && this.orderArray[1] >= 1 &&
					this.orderArray[0] <= arrKernelMatrix.Length &&
					this.orderArray[1] <= arrKernelMatrix.Length &&
					(long)(int)this.orderArray[0] * (int)this.orderArray[1] <= arrKernelMatrix.Length)
				{
					// Stored as height rows of width entries, filled row-major from the flat list.
					this.kernelMatrix = new float[(int)this.orderArray[1]][];

					for (int i = 0, j = 0;
						i < this.kernelMatrix.Length; i++)
					{
						this.kernelMatrix[i] =
							new float[(int)this.orderArray[0]];

						for (int x = 0;
							x < this.kernelMatrix[i].Length; x++)
						{
							this.kernelMatrix[i][x] = arrKernelMatrix[j];
							j++;
						}
					}
				}

			}

			// With no kernel the order becomes 0x0, so Filter's kernel loops do nothing and each
			// colour channel in bounds gets only the bias.
			if (this.kernelMatrix.Length == 0)
				this.orderArray = new float[] { 0, 0 };

			string strBias = element.GetAttribute("bias");

			if (!String.IsNullOrEmpty(strBias))
			{
				this.bias = UnitsReader.ParseFloat(strBias);
			}

			string strTargetX = element.GetAttribute("targetX");

			if (!String.IsNullOrEmpty(strTargetX))
			{
				int outTargetX;

				// An unparsable value leaves the target at 0.
				if (int.TryParse(strTargetX, out outTargetX))
					this.targetX = outTargetX;
			}
			else
			{
				// Defaults to the kernel centre: order 3 gives 1, and order 4 gives 2.
				this.targetX = (int)Math.Floor(this.orderArray[0] / 2);
			}

			string strTargetY = element.GetAttribute("targetY");

			if (!String.IsNullOrEmpty(strTargetY))
			{
				int outTargetY;

				if (int.TryParse(strTargetY, out outTargetY))
					this.targetY = outTargetY;
			}
			else
			{
				this.targetY = (int)Math.Floor(this.orderArray[1] / 2);
			}

			string strEdgeMode = element.GetAttribute("edgeMode");

			// Without an edgeMode attribute the field stays at its default, duplicate.
			if (!String.IsNullOrEmpty(strEdgeMode))
			{
				switch (strEdgeMode.Trim())
				{
					case "wrap":
						this.EdgeMode = EdgeModeValues.wrap;
						break;

					case "none":
						this.EdgeMode = EdgeModeValues.none;
						break;

					default:
						this.EdgeMode = EdgeModeValues.duplicate;
						break;
				}
			}

			string strKernelUnitLength = element.GetAttribute("kernelUnitLength");

			float[] kul = !String.IsNullOrEmpty(strKernelUnitLength) ?
				UnitsReader.ReadFloatArray(0, strKernelUnitLength) :
				new float[] { 1 };

			switch (kul.Length)
			{
				case 1:
					this.kernelUnitLength = new float[] { kul[0], kul[0] };
					break;

				case 2:
					this.kernelUnitLength = kul;
					break;

				default:
					this.kernelUnitLength =
						kul.Length > 2 ? new float[] { kul[0], kul[1] } :
						new float[] { 1, 1 };
					break;
			}

			string strPreserveAlpha = element.GetAttribute("preserveAlpha");

			if (!String.IsNullOrEmpty(strPreserveAlpha))
			{
				// Only the exact text true, after trimming, turns this on.
				this.preserveAlpha = strPreserveAlpha.Trim() == "true";
			}
		}

		internal Bitmap Process(
			Bitmap image,
			RectangleF bounds,
			float resolution)
		{
			RectangleF clipBounds = ToClipBounds(bounds, resolution);
			return this.Filter(image, clipBounds);
		}

		private Bitmap Filter(
			Bitmap image, RectangleF bounds)
		{
			Size imageSize = image.Size;

			byte[] bits = UnitsReader.ToByteArray(image);
			byte[] result = new byte[bits.Length];

			// Used both to locate the current pixel and to address neighbours in RealIndex.
			int bytesPerRow = result.Length / image.Height;

			for (int i = 0; i <= result.Length - 4; i += 4)
			{
				int y = i / bytesPerRow;
				int x = y > 0 ? (i % (y * bytesPerRow)) / 4 : i / 4;

				if (!bounds.Contains(x, y))
					continue;

				float sumR = 0;
				float sumG = 0;
				float sumB = 0;
				float sumA = 0;

				// Kernel entries are read flipped on both axes. For example, kernel row 0, column
				// 0 weights the neighbour at the bottom-right of the window.
				for (int j = 0; j < this.orderArray[1]; j++)
				{
					for (int k = 0; k < this.orderArray[0]; k++)
					{
						int indexX = x - this.targetX + k;
						int indexY = y - this.targetY + j;

						int newIndex = this.RealIndex(
							bytesPerRow, indexX, indexY, result.Length, imageSize);

						// A -1 from RealIndex, under edge mode none, skips the neighbour so it
						// adds nothing.
						if (newIndex >= 0 && newIndex < result.Length)
						{
							float value = kernelMatrix[(int)(this.orderArray[1] - j - 1)]
								[(int)(this.orderArray[0] - k - 1)];

							sumR += bits[newIndex] * value;
							sumG += bits[newIndex + 1] * value;
							sumB += bits[newIndex + 2] * value;

							if (!this.preserveAlpha)
								sumA += bits[newIndex + 3] * value;
						}
					}
				}

				// Each sum is divided by the divisor and offset by bias, and negative results
				// become 0 before the byte cast. With preserveAlpha the source alpha byte is
				// copied instead.
				result[i] = (byte)Math.Max(0.0f, sumR / this.divisor + this.bias);
				result[i + 1] = (byte)Math.Max(0.0f, sumG / this.divisor + this.bias);
				result[i + 2] = (byte)Math.Max(0.0f, sumB / this.divisor + this.bias);
				result[i + 3] = !this.preserveAlpha ? (byte)Math.Max(0.0f, sumA /
					this.divisor + this.bias) : bits[i + 3];
			}

			return UnitsReader.ToBitmap(result, image.Width, image.Height);
		}

		/// <summary>
		/// Maps a neighbour that may lie outside the image to a byte offset. With width 10, x = -1
		/// becomes 9 under wrap and 0 under duplicate, and x = 10 becomes 0 and 9. Wrap shifts by
		/// one image size only.
		/// </summary>
		private int RealIndex(
			int bytesPerRow, int x, int y, int byteArrayLength, Size actualImageSize)
		{
			// the indexes are out of the picture
			if (x < 0 || y < 0 ||
				x >= actualImageSize.Width ||
				y >= actualImageSize.Height)
			{
				int ix, iy;

				switch (this.EdgeMode)
				{
					case EdgeModeValues.none:
						return -1;

					case EdgeModeValues.wrap:
						ix = x < 0 ? actualImageSize.Width + x :
							x >= actualImageSize.Width ? x - actualImageSize.Width : x;

						iy = y < 0 ? actualImageSize.Height + y :
							y >= actualImageSize.Height ? y - actualImageSize.Height : y;
						break;

					case EdgeModeValues.duplicate:
					default:
						ix = Math.Max(0, Math.Min(x, actualImageSize.Width - 1));
						iy = Math.Max(0, Math.Min(y, actualImageSize.Height - 1));
						break;
				}

				return iy * bytesPerRow + ix * 4;
			}
			else
			{
				// the index is in the picture and can be processed
				return y * bytesPerRow + x * 4;
			}
		}
	}
}
