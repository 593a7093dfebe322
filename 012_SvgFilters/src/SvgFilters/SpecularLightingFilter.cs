/*
 * Renders the SVG feDiffuseLighting and feSpecularLighting filter primitives. The constructor
 * reads the element's lighting attributes and its light-source child, and Render walks the pixels
 * of a source bitmap that fall inside the clip bounds. For each pixel, GetKernel picks one of nine
 * 3x3 kernel pairs depending on whether the pixel sits on an image edge or corner. SurfaceNormal
 * turns the neighbouring alpha values into a unit surface normal, and the light source supplies a
 * unit light vector L and a colour. Diffuse shading uses N·L, and specular shading uses the half
 * vector between L and the viewer direction (0,0,1); point and spot lights refresh L and colour
 * through UpdateL before either is read.
 */
using System;
using System.Linq;
using System.Xml;
using NorvoZo;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace SvgFilters
{
	/// <summary>
	/// Holds the parsed attributes, the single light source and the kernel table that the per-pixel
	/// loops share; the nested types supply light sources and kernel pairs.
	/// </summary>
	internal class SpecularLightingFilter : FilterPrimitive
	{
		 /// <summary>
		 /// Multiplies both the alpha-derived height passed to UpdateL and the gradient in
		 /// SurfaceNormal.
		 /// </summary>
		 private float surfaceScale = 1f;
		 private float specularConstant = 1f;
		 private float diffuseConstant = 1f;
		 private float specularExponent = 1f;
		 private Color lightingColor = Color.White;
		 /// <summary>
		 /// Sample spacing in pixels for x and y. The constructor always replaces it, using {1,1}
		 /// when the attribute is absent, and SurfaceNormal truncates each value to an int of at
		 /// least 1.
		 /// </summary>
		 private float[] kernelUnitLength = new float[2];
		 /// <summary>
		 /// Set from the element's last light child; the render loops read it and, for point and
		 /// spot lights, update it at every pixel.
		 /// </summary>
		 private feLightSourceElement lightSource;
		 private LightingType lightingType = LightingType.Diffuse;
		 /// <summary>
		 /// Kernel pairs indexed [row][column], where 0 is the top or left edge, 1 is interior and
		 /// 2 is the bottom or right edge; BuildKernels fills them.
		 /// </summary>
		 private KernelPair[][] kernels = new KernelPair[3][];

		 
		 /// <summary>
		 /// Each X/Y table weights the 3x3 neighbourhood around a pixel as [row][column]. Zeroed
		 /// rows or columns drop neighbours outside the image, and the remaining weights use the
		 /// pixel itself in place of the missing side.
		 /// </summary>
		 private float[][] topLeftX = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {0, -2, 2},
				new float[] {0, -1, 1}
			};
		 
		 private float[][] topLeftY = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {0, -2, -1},
				new float[] {0, 2, 1}
			};

		 
		 private float[][] topX = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {-2, 0, 2},
				new float[] {-1, 0, 1}
			};
		 
		 private float[][] topY = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {-1, -2, -1},
				new float[] {1, 2, 1}
			};

		 
		 private float[][] topRightX = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {-2, 2, 0},
				new float[] {-1, 1, 0}
			};
		 
		 private float[][] topRightY = new float[][]
			{
				new float[] {0, 0, 0},
				new float[] {-1, -2, 0},
				new float[] {1, 2, 0}
			};

		 
		 private float[][] leftX = new float[][]
			{
				new float[] {0, -1, 1},
				new float[] {0, -2, 2},
				new float[] {0, -1, 1}
			};
		 
		 private float[][] leftY = new float[][]
			{
				new float[] {0, -2, -1},
				new float[] {0, 0, 0},
				new float[] {0, 2, 1}
			};

		 
		 /// <summary>
		 /// Full kernels: X takes the right column minus the left column, Y takes the bottom row
		 /// minus the top row, and the centre line is weighted 2.
		 /// </summary>
		 private float[][] interiorX = new float[][]
			{
				new float[] {-1, 0, 1},
				new float[] {-2, 0, 2},
				new float[] {-1, 0, 1}
			};
		 
		 private float[][] interiorY = new float[][]
			{
				new float[] {-1, -2, -1},
				new float[] {0, 0, 0},
				new float[] {1, 2, 1}
			};

		 
		 private float[][] rightX = new float[][]
			{
				new float[] {-1, 1, 0},
				new float[] {-2, 2, 0},
				new float[] {-1, 1, 0}
			};
		 
		 private float[][] rightY = new float[][]
			{
				new float[] {-1, -2, 0},
				new float[] {0, 0, 0},
				new float[] {1, 2, 0}
			};

		 
		 private float[][] bottomLeftX = new float[][]
			{
				new float[] {0, -1, 1},
				new float[] {0, -2, 2},
				new float[] {0, 0, 0}
			};
		 
		 private float[][] bottomLeftY = new float[][]
			{
				new float[] {0, -2, -1},
				new float[] {0, 2, 1},
				new float[] {0, 0, 0}
			};

		 
		 private float[][] bottomX = new float[][]
			{
				new float[] {-1, 0, 1},
				new float[] {-2, 0, 2},
				new float[] {0, 0, 0}
			};
		 
		 private float[][] bottomY = new float[][]
			{
				new float[] {-1, -2, -1},
				new float[] {1, 2, 1},
				new float[] {0, 0, 0}
			};

		 
		 private float[][] bottomRightX = new float[][]
			{
				new float[] {-1, 1, 0},
				new float[] {-2, 2, 0},
				new float[] {0, 0, 0}
			};
		 
		 private float[][] bottomRightY = new float[][]
			{
				new float[] {-1, -2, 0},
				new float[] {1, 2, 0},
				new float[] {0, 0, 0}
			};

		 
		 private float[] unitZ = new float[]
			{
				0, 0, 1
			};

		 

		 /// <summary>
		 /// Builds the kernel table first, then reads each lighting attribute, falling back to 1
		 /// (or white for lighting-color) when it is missing or empty.
		 /// </summary>
		 internal SpecularLightingFilter(XmlElement xmlElement, string filterName): base(xmlElement)
			{
				this.BuildKernels();

				m_strName = filterName;

				// Only the exact name feSpecularLighting selects the specular path; any other name
				// renders diffuse.
				this.lightingType = (m_strName == "feSpecularLighting") ? LightingType.Specular : LightingType.Diffuse;

				
				string strSurfaceScale = xmlElement.GetAttribute("surfaceScale");
				string strSpecularConstant = xmlElement.GetAttribute("specularConstant");
				string strDiffuseConstant = xmlElement.GetAttribute("diffuseConstant");
				string strSpecularExponent = xmlElement.GetAttribute("specularExponent");
				string strKernelUnitLength = xmlElement.GetAttribute("kernelUnitLength");
				string strLightingColor = xmlElement.GetAttribute("lighting-color");

				this.surfaceScale = !string.IsNullOrEmpty(strSurfaceScale) ? SvgHelper.ParseFloat(strSurfaceScale) : 1;
				this.specularConstant = !string.IsNullOrEmpty(strSpecularConstant) ? SvgHelper.ParseFloat(strSpecularConstant) : 1;
				this.diffuseConstant = !string.IsNullOrEmpty(strDiffuseConstant) ? SvgHelper.ParseFloat(strDiffuseConstant) : 1;
				this.specularExponent = !string.IsNullOrEmpty(strSpecularExponent) ? SvgHelper.ParseFloat(strSpecularExponent) : 1;
				this.lightingColor = !string.IsNullOrEmpty(strLightingColor) ?
					SvgHelper.ParseColor(strLightingColor).Value : Color.White;

				if (!string.IsNullOrEmpty(strKernelUnitLength))
				{
					// A single value serves both axes: "2" gives {2,2} and "2 3" gives {2,3};
					// values beyond the second are ignored.
					float[] fKernelUnitLengths = SvgHelper.ParseFloats(0, strKernelUnitLength);
					this.kernelUnitLength[0] = fKernelUnitLengths[0];
					if (fKernelUnitLengths.Length == 1)
						this.kernelUnitLength[1] = fKernelUnitLengths[0];
					else
						this.kernelUnitLength[1] = fKernelUnitLengths[1];
				}
				else
					this.kernelUnitLength = new float[] { 1, 1 };

				// set lighting source
				foreach (XmlElement childNode in xmlElement.ChildNodes)
				{
					// Each recognised child replaces the previous one, so the last light element
					// wins, and other child names are skipped. The light receives the lighting
					// colour and stores it as 0..1 channel factors.
					switch (childNode.Name)
					{
						case "feDistantLight":
							this.lightSource = new DistantLight(childNode, this.lightingColor);
							break;
						case "fePointLight":
							this.lightSource = new PointLight(childNode, this.lightingColor);
							break;
						case "feSpotLight":
							this.lightSource = new SpotLight(childNode, this.lightingColor);
							break;
					}
				}
			}
		  
		 /// <summary>
		 /// Pairs each table with the factors that scale its sums: corners use 2/3 on both axes,
		 /// top and bottom edges use 1/3 for X and 1/2 for Y, left and right edges use 1/2 for X
		 /// and 1/3 for Y, and the interior uses 1/4 for both. These match the per-position factors
		 /// of the SVG lighting surface-normal formulas.
		 /// </summary>
		 private void BuildKernels()
			{
				float half = (1 / 2f); // 1/2
				float third = (1 / 3f); // 1/3
				float quarter = (1 / 4f); // 1/4
				float twoThirds = (2 / 3f); // 2/3

				this.kernels[0] = new KernelPair[3]
				{
					new KernelPair(this.topLeftX, topLeftY, twoThirds, twoThirds),
					new KernelPair(this.topX, topY, third, half),
					new KernelPair(this.topRightX, topRightY, twoThirds, twoThirds)
				};

				 

				this.kernels[1] = new KernelPair[3]
				{
					new KernelPair(this.leftX, leftY, half, third),
					new KernelPair(this.interiorX, interiorY, quarter, quarter),
					new KernelPair(rightX, rightY, half, third)
				};

				this.kernels[2] = new KernelPair[3]
				{
					new KernelPair(bottomLeftX, bottomLeftY, twoThirds, twoThirds),
					new KernelPair(bottomX, bottomY, third, half),
					new KernelPair(bottomRightX, bottomRightY, twoThirds, twoThirds)
				};
			}

		 /// <summary>
		 /// Converts the clip rectangle with ToClipBounds using f, then dispatches on lightingType.
		 /// pointf becomes the translation that point and spot lights subtract from pixel
		 /// coordinates.
		 /// </summary>
		 internal Bitmap Render(Bitmap sourceImage, RectangleF clipBounds, PointF pointf, float f)
			{
				RectangleF bounds = this.ToClipBounds(clipBounds, f);

				// The diffuse path passes this factor to SvgHelper.ToByte with each channel value.
				float scale = 2.1f; 

				if (this.lightingType == LightingType.Diffuse)
					return this.RenderDiffuse(sourceImage, bounds, pointf, scale);
				else
					return this.RenderSpecular(sourceImage, bounds, pointf, scale);
			}

		 /// <summary>
		 /// Reads the source as 4-byte pixels with alpha at offset 3 and writes a same-sized
		 /// buffer. Each in-bounds pixel gets its specular colour, and pixels outside bounds stay
		 /// as zero bytes.
		 /// </summary>
		 private Bitmap RenderSpecular(Bitmap sourceImage, RectangleF bounds, PointF translate, float scale)
			{
				byte[] saSource = SvgHelper.ToBgra(sourceImage);
				byte[] saDestination = new byte[saSource.Length];

				// Stride is total bytes divided by height, so the row and column math treats each
				// row as exactly width*4 bytes.
				int stride = saDestination.Length / sourceImage.Height;

				Rectangle region = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);

				for (int index = 0; index < saDestination.Length - 4; index += 4)
				{
					int row = index / stride;
					// Within a row, index % (row*stride) equals index - row*stride; for example,
					// stride 40 and index 88 give row 2, remainder 8 and column 2.
					int column = (row > 0) ? ((index % (row * stride)) / 4) : ((index / 4));

					if (!bounds.Contains(column, row))
						continue;

					byte alpha = saSource[index + 3]; 
					KernelPair kernel = this.GetKernel(column, row, region);

					float[] normal = this.SurfaceNormal(saSource, stride, column, row, kernel);

					// Distant lights keep the L fixed in their constructor. Other lights recompute
					// L and colour here, using this pixel's alpha scaled by surfaceScale as height
					// z, before HalfVector and the Lr/Lg/Lb reads below.
					if (!(this.lightSource is DistantLight))
						this.lightSource.UpdateL(column, row, this.surfaceScale * alpha / 255, translate);

					float[] halfVector = this.HalfVector(this.lightSource);
					float normalDotHalf = SvgHelper.Dot(normal, halfVector);

					// Raising N·H to specularExponent narrows the highlight; for example, N·H =
					// 0.9 with exponent 8 gives about 0.43.
					float specular = (float)Math.Pow(normalDotHalf, this.specularExponent);

					float lightStrength = specular * this.specularConstant;

					float blue = Math.Max(0, Math.Min(1, this.lightSource.Lb * lightStrength));
					float green = Math.Max(0, Math.Min(1, this.lightSource.Lg * lightStrength));
					float red = Math.Max(0, Math.Min(1, this.lightSource.Lr * lightStrength));

					// Output alpha is the brightest clamped channel, and the colour channels are
					// divided by it. For example, red 0.8, green 0.4 and blue 0 give lightness 0.8
					// and bytes of about red 255, green 127, blue 0 and alpha 204.
					float lightness = Math.Max(blue, Math.Max(green, red));

					saDestination[index] = (byte)(blue * (255) / lightness);
					saDestination[index + 1] = (byte)(green * (255) / lightness);
					saDestination[index + 2] = (byte)(red * (255) / lightness);
					saDestination[index + 3] = (byte)(lightness * (255));
				}

				return SvgHelper.FromBgra(saDestination, sourceImage.Width, sourceImage.Height);
			}

		 /// <summary>
		 /// Adds the viewer direction (0,0,1) to the unit light vector and normalises the sum. For
		 /// example, L = (0.6,0,0.8) becomes (0.6,0,1.8), which has length about 1.897, so H is
		 /// about (0.316,0,0.949).
		 /// </summary>
		 private float[] HalfVector(feLightSourceElement light)
			{
				// Cloning keeps the increment below from altering the light's own L array.
				float[] sv = (float[])light.L.Clone();
				sv[2]++;

				float length = SpecularLightingFilter.Magnitude(sv);
				return new float[] { sv[0] / length, sv[1] / length, sv[2] / length };
			}

		 /// <summary>
		 /// Follows the same pixel walk as RenderSpecular, but the strength is N·L times
		 /// diffuseConstant, and every in-bounds pixel is written fully opaque.
		 /// </summary>
		 private Bitmap RenderDiffuse(Bitmap sourceImage, RectangleF bounds, PointF translate, float scale)
			{
				byte[] source = SvgHelper.ToBgra(sourceImage);
				byte[] destination = new byte[source.Length];

				int stride = destination.Length / sourceImage.Height;

				Rectangle region = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);

				for (int index = 0; index < destination.Length - 4; index += 4)
				{
					int row = index / stride;
					int column = (row > 0) ? ((index % (row * stride)) / 4) : ((index / 4));

					if (!bounds.Contains(column, row))
						continue;

					byte alpha = source[index + 3]; 
					KernelPair kernel = this.GetKernel(column, row, region);

					float[] normal = this.SurfaceNormal(source, stride, column, row, kernel);

					if (!(this.lightSource is DistantLight))
						this.lightSource.UpdateL(column, row, this.surfaceScale * alpha / 255, translate);


					float lightStrength = SvgHelper.Dot(normal, this.lightSource.L) * this.diffuseConstant;

					float blueLight = this.lightSource.Lb * lightStrength;
					float greenLight = this.lightSource.Lg * lightStrength;
					float redLight = this.lightSource.Lr * lightStrength;

					// Channels are scaled to 0..255 and clamped, so a negative N·L, where the
					// surface faces away from the light, becomes 0; exactly zero light is passed
					// to ToByte as 0.
					float blue = Math.Max(0, Math.Min(255, blueLight * 255)); 
					float green = Math.Max(0, Math.Min(255, greenLight * 255)); 
					float red = Math.Max(0, Math.Min(255, redLight * 255)); 

					destination[index] = SvgHelper.ToByte(blueLight != 0 ? blue : (0), scale);
					destination[index + 1] = SvgHelper.ToByte(greenLight != 0 ? green : (0), scale);
					destination[index + 2] = SvgHelper.ToByte(redLight != 0 ? red : (0), scale);
					destination[index + 3] = 0xFF;
				}

				return SvgHelper.FromBgra(destination, sourceImage.Width, sourceImage.Height);
			}

		 /// <summary>
		 /// Sums kernel-weighted alpha samples and returns the normalised vector
		 /// (-surfaceScale·ScaleX·sumX/unitX, -surfaceScale·ScaleY·sumY/unitY, 1). For example, an
		 /// interior pixel with an opaque right column, a transparent left column, unit 1 and
		 /// surfaceScale 1 gives sumX = 4 and Nx = -1, so the normal is about (-0.707, 0, 0.707).
		 /// </summary>
		 private float[] SurfaceNormal(byte[] pixels, int stride, int x, int y, KernelPair kernel)
			{
				// Fractional spacings are truncated and raised to at least 1, so 0.5 becomes 1 and
				// 2.7 becomes 2.
				int unitX = Math.Max(1, (int)kernelUnitLength[0]);
				int unitY = Math.Max(1, (int)kernelUnitLength[1]);

				int width = stride / 4;
				int height = (stride > 0) ? pixels.Length / stride : 0;

				float sumX = 0;
				float sumY = 0;

				int column = 0;
				int row = 0;

				// Each loop runs three times (-unit, 0, +unit), so row and column step through the
				// kernel's 3x3 entries in step with the samples.
				for (int offsetY = -unitY; offsetY <= unitY; offsetY += unitY)
				{
					for (int offsetX = -unitX; offsetX <= unitX; offsetX += unitX)
					{
						int sampleX = x + offsetX;
						int sampleY = y + offsetY;
						float alpha = 0f;
						// Samples beyond the image contribute alpha 0; this can happen when a
						// spacing above 1 reaches past the edge.
						if (sampleX >= 0 && sampleX < width && sampleY >= 0 && sampleY < height)
						{
							int pixelIndex = SvgHelper.PixelIndex(stride, sampleX, sampleY);
							if (pixelIndex >= 0 && pixelIndex + 3 < pixels.Length)
								alpha = pixels[pixelIndex + 3] / 255f;
						}

						sumX += kernel.KernelX[row][column] * alpha;
						sumY += kernel.KernelY[row][column] * alpha;

						column++;
					}
					column = 0;
					row++;
				}

				float[] normal = new float[] { -this.surfaceScale * (kernel.ScaleX * (1f / unitX)) * sumX, -this.surfaceScale * (kernel.ScaleY * (1f / unitY)) * sumY, 1 };
				float length = SpecularLightingFilter.Magnitude(normal);

				float[] unitNormal = new float[] { normal[0] / length, normal[1] / length, normal[2] / length };

				return unitNormal;
			}

		 /// <summary>
		 /// Returns the Euclidean length, accumulated in double. An all-zero input returns 0, and
		 /// callers that divide by the result then get NaN components.
		 /// </summary>
		 internal static float Magnitude(params float[] values)
			{
				double sum = 0;
				for (int i = 0; i < values.Length; i++)
					sum += Math.Pow(values[i], 2);

				return (float)Math.Sqrt(sum);
			}

		 /// <summary>
		 /// Row and column 0 select the top/left kernels when the pixel lies on the region's Top or
		 /// Left. The index 2 selection is tied to Right - 1 and Bottom - 1, because Right and
		 /// Bottom are exclusive bounds of the rectangle.
		 /// </summary>
		 private KernelPair GetKernel(int x, int y, Rectangle region)
			{
				// For a 10x8 region, (9,0) maps to row 0, column 2 (top-right) and (0,7) to row 2,
				// column 0 (bottom-left). In a one-pixel-wide region, Left matches first, so
				// column 0 is used.
				int column = (x == region.Left ? 0 : (x == region.Right - 1 ? 2 : 1));
				int row = (y == region.Top ? 0 : (y == region.Bottom - 1 ? 2 : 1));

				return this.kernels[row][column];
			}

		 /// <summary>
		 /// Base for light sources: L is the unit vector from the surface toward the light, and
		 /// Lr/Lg/Lb are channel intensities that default to 1. The base UpdateL does nothing, so a
		 /// light that doesn't override it keeps its constructor values.
		 /// </summary>
		 internal abstract class feLightSourceElement
		{
			 protected float m_fLx;
			 protected float m_fLy;
			 protected float m_fLz;

			 internal float Lx { get { return m_fLx; } }
			 internal float Ly { get { return m_fLy; } }
			 internal float Lz { get { return m_fLz; } }

			 internal float Lr { get { return m_fLr; } }
			 internal float Lg { get { return m_fLg; } }
			 internal float Lb { get { return m_fLb; } }

			 /// <summary>
			 /// Returns the live array, which UpdateL overwrites in place.
			 /// </summary>
			 internal float[] L { get { return m_rfL; } }

			 internal virtual void UpdateL(float x, float y, float z, PointF translate)
				{	}

			 protected float m_fLr = 1;
			 protected float m_fLg = 1;
			 protected float m_fLb = 1;
			 protected float[] m_rfL = new float[3];
		}

		 /// <summary>
		 /// Converts azimuth and elevation, in degrees and defaulting to 0, into a fixed direction;
		 /// for example, azimuth 90 with elevation 0 gives about (0,1,0). The vector is already
		 /// unit length, so normalising it only absorbs rounding.
		 /// </summary>
		 internal class DistantLight : feLightSourceElement
		{
			 private float azimuth;
			 private float elevation;

			 internal DistantLight() { }

			 internal DistantLight(XmlElement xmlNode, Color color)
			{
				string strAzimuth = xmlNode.GetAttribute("azimuth");
				string strElevation = xmlNode.GetAttribute("elevation");

				this.azimuth = !string.IsNullOrEmpty(strAzimuth) ? SvgHelper.ParseFloat(strAzimuth) : 0;
				this.elevation = !string.IsNullOrEmpty(strElevation) ? SvgHelper.ParseFloat(strElevation) : 0;

				double fAzRad = this.azimuth * Math.PI / 180.0;
				double fElRad = this.elevation * Math.PI / 180.0;

				m_fLx = (float)(Math.Cos(fAzRad) * Math.Cos(fElRad));
				m_fLy = (float)(Math.Sin(fAzRad) * Math.Cos(fElRad));
				m_fLz = (float)(Math.Sin(fElRad));

				float Lin = SpecularLightingFilter.Magnitude(m_fLx, m_fLy, m_fLz);
				m_rfL[0] = m_fLx / Lin;
				m_rfL[1] = m_fLy / Lin;
				m_rfL[2] = m_fLz / Lin;

				m_fLr = color.R / 255f;
				m_fLg = color.G / 255f;
				m_fLb = color.B / 255f;
			}
		}

		 /// <summary>
		 /// Recomputes L at each pixel as the light position minus the surface point. For example,
		 /// light (10,10,5), pixel (4,2), no translation and height 1 give (6,8,4) with length
		 /// about 10.77.
		 /// </summary>
		 internal class PointLight : feLightSourceElement
		{
			 private float lightX;
			 private float lightY;
			 private float lightZ;

			 internal PointLight() { }

			 internal PointLight(XmlElement xmlNode, Color color)
			{
				string strX = xmlNode.GetAttribute("x");
				string strY = xmlNode.GetAttribute("y");
				string strZ = xmlNode.GetAttribute("z");

				this.lightX = !string.IsNullOrEmpty(strX) ? SvgHelper.ParseFloat(strX) : 0;
				this.lightY = !string.IsNullOrEmpty(strY) ? SvgHelper.ParseFloat(strY) : 0;
				this.lightZ = !string.IsNullOrEmpty(strZ) ? SvgHelper.ParseFloat(strZ) : 0;

				
				m_fLr = color.R / 255f;
				m_fLg = color.G / 255f;
				m_fLb = color.B / 255f;
			}

			 internal override void UpdateL(float x, float y, float z, PointF translate)
			{
				// The pixel coordinate is shifted by translate before it is subtracted from the
				// light's coordinates.
				m_fLx = this.lightX - (x - translate.X);
				m_fLy = this.lightY - (y - translate.Y);
				m_fLz = this.lightZ - (z);

				float Lin = SpecularLightingFilter.Magnitude(m_fLx, m_fLy, m_fLz);
				m_rfL[0] = m_fLx / Lin;
				m_rfL[1] = m_fLy / Lin;
				m_rfL[2] = m_fLz / Lin;
			}
		}

		 /// <summary>
		 /// Keeps the lighting colour because UpdateL recomputes the channel intensities at every
		 /// pixel from the cone test and falloff.
		 /// </summary>
		 internal class SpotLight : feLightSourceElement
		{
			
			 private float positionX;
			 private float positionY;
			 private float positionZ;

			
			 private float pointsAtX;
			 private float pointsAtY;
			 private float pointsAtZ;

			 private float directionX;
			 private float directionY;
			 private float directionZ;

			 private float specularExponent = 1;
			 /// <summary>
			 /// The constructor always overwrites this default; it sets null when limitingConeAngle
			 /// is absent, which disables the cone test.
			 /// </summary>
			 private float? limitingConeAngle = 1;

			 private float[] direction = new float[3];
			 private Color color;

			 internal SpotLight() { }

			 internal SpotLight(XmlElement xmlNode, Color color)
			{
				this.color = color;

				
				string strX = xmlNode.GetAttribute("x");
				string strY = xmlNode.GetAttribute("y");
				string strZ = xmlNode.GetAttribute("z");

				string strPointAtX = xmlNode.GetAttribute("pointsAtX");
				string strPointAtY = xmlNode.GetAttribute("pointsAtY");
				string strPointAtZ = xmlNode.GetAttribute("pointsAtZ");

				string strSpecularExponent = xmlNode.GetAttribute("specularExponent");
				string strLimitingConeAngle = xmlNode.GetAttribute("limitingConeAngle");

				this.positionX = !string.IsNullOrEmpty(strX) ? SvgHelper.ParseFloat(strX) : 0;
				this.positionY = !string.IsNullOrEmpty(strY) ? SvgHelper.ParseFloat(strY) : 0;
				this.positionZ = !string.IsNullOrEmpty(strZ) ? SvgHelper.ParseFloat(strZ) : 0;

				this.pointsAtX = !string.IsNullOrEmpty(strPointAtX) ? SvgHelper.ParseFloat(strPointAtX) : 0;
				this.pointsAtY = !string.IsNullOrEmpty(strPointAtY) ? SvgHelper.ParseFloat(strPointAtY) : 0;
				this.pointsAtZ = !string.IsNullOrEmpty(strPointAtZ) ? SvgHelper.ParseFloat(strPointAtZ) : 0;

				this.specularExponent = !string.IsNullOrEmpty(strSpecularExponent) ? SvgHelper.ParseFloat(strSpecularExponent) : 1;
				this.limitingConeAngle = !string.IsNullOrEmpty(strLimitingConeAngle) ?
					SvgHelper.ParseFloat(strLimitingConeAngle) : (float?)null;

				
				// S, the unit direction from the light position toward pointsAt, is fixed at
				// construction.
				this.directionX = this.pointsAtX - this.positionX;
				this.directionY = this.pointsAtY - this.positionY;
				this.directionZ = this.pointsAtZ - this.positionZ;
				

				float Lin = SpecularLightingFilter.Magnitude(this.directionX, this.directionY, this.directionZ);
				this.direction[0] = this.directionX / Lin;
				this.direction[1] = this.directionY / Lin;
				this.direction[2] = this.directionZ / Lin;
			}

			 internal override void UpdateL(float x, float y, float z, PointF translate)
			{
				m_fLx = this.positionX - (x - translate.X);
				m_fLy = this.positionY - (y - translate.Y);
				m_fLz = this.positionZ - (z);

				float LS = SpecularLightingFilter.Magnitude(m_fLx, m_fLy, m_fLz);
				m_rfL[0] = m_fLx / LS;
				m_rfL[1] = m_fLy / LS;
				m_rfL[2] = m_fLz / LS;

				

				// -L·S is the cosine between the light's axis and the ray from the light to the
				// surface point. A positive L·S puts the point behind the light, so it receives no
				// light.
				float fStrength = SvgHelper.Dot(this.m_rfL, this.direction);

				if (fStrength > 0)
				{
					m_fLr = m_fLg = m_fLb = 0;
					return;
				}

				float coneValue = -SvgHelper.Dot(this.m_rfL, this.direction);

				// With a cone angle set, points whose cosine is below cos(angle) are dark; for
				// example, angle 30 gives about 0.866, so cosine 0.9 passes.
				if ((this.limitingConeAngle != null) && (coneValue < Math.Cos(
					(double)(this.limitingConeAngle.Value * Math.PI / 180.0))))
				{
					m_fLr = m_fLg = m_fLb = 0;
					return;
				}
				// Falloff is the cosine raised to the light's own specularExponent; cosine 0.9
				// with exponent 2 scales each channel by 0.81.
				float att = (float)(Math.Pow(coneValue, this.specularExponent));

				m_fLr = (this.color.R / 255f) * att;
				m_fLg = (this.color.G / 255f) * att;
				m_fLb = (this.color.B / 255f) * att;
			}
		}

		 /// <summary>
		 /// Copies a bitmap's 32bpp ARGB bytes into an array at construction, and ToBitmap writes
		 /// those same bytes into a new bitmap of equal size.
		 /// </summary>
		 internal class PixelBuffer
		{
			 private byte[] pixels;
			 private int length;
			 private Bitmap target;

			 internal PixelBuffer(Bitmap source)
			{
				BitmapData bd = source.LockBits(
					new Rectangle(0, 0, source.Width, source.Height),
					ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

				this.length = bd.Stride * source.Height;
				this.pixels = new Byte[this.length];

				Marshal.Copy(bd.Scan0, this.pixels, 0, length);
				source.UnlockBits(bd);

				this.target = new Bitmap(source.Width, source.Height);
			}
			 internal Bitmap ToBitmap()
			{
				// The target is created in the constructor, so every ToBitmap call writes into and
				// returns the same Bitmap instance.
				BitmapData bd = this.target.LockBits(new Rectangle(0, 0,
					this.target.Width, this.target.Height), ImageLockMode.WriteOnly,
					PixelFormat.Format32bppArgb);

				Marshal.Copy(this.pixels, 0, bd.Scan0, this.length);
				this.target.UnlockBits(bd);

				return this.target;
			}
		}

		 /// <summary>
		 /// Read-write holder for threshold, weight, bias, pass count and four Point3 values; its
		 /// setters store values without checks.
		 /// </summary>
		 internal class FilterSettings
		{
			 private float threshold;
			 private float weight;
			 private float bias;
			 private int passes;
			 private Point3 primaryMatrix = new Point3();
			 private Point3 secondaryMatrix = new Point3();
			 private Point3 tertiaryMatrix = new Point3();
			 private Point3 quaternaryMatrix = new Point3();

			 internal Point3 PrimaryMatrix { get { return primaryMatrix; } set { primaryMatrix = value; } }
			 internal Point3 SecondaryMatrix { get { return secondaryMatrix; } set { secondaryMatrix = value; } }
			 internal Point3 TertiaryMatrix { get { return tertiaryMatrix; } set { tertiaryMatrix = value; } }
			 internal Point3 QuaternaryMatrix { get { return quaternaryMatrix; } set { quaternaryMatrix = value; } }
			 internal float Threshold { get { return this.threshold; } set { this.threshold = value; } }
			 internal float Weight { get { return weight; } set { weight = value; } }
			 internal float Bias { get { return this.bias; } set { this.bias = value; } }
			 internal int Passes { get { return this.passes; } set { this.passes = value; } }
		}

		 /// <summary>
		 /// Binds an X and a Y 3x3 weight table to the factors that scale their sums. The
		 /// constructor stores mtrxD as KernelX, mtrxS as KernelY, sMult as ScaleX and dMult as
		 /// ScaleY.
		 /// </summary>
		 internal class KernelPair
		{
			 private float[][] kernelX;
			 private float[][] kernelY;
			 private float scaleX;
			 private float scaleY;

			 internal KernelPair(float[][] mtrxD, float[][] mtrxS, float sMult, float dMult)
			{
				kernelX = mtrxD;
				kernelY = mtrxS;
				this.scaleX = sMult;
				this.scaleY = dMult;
			}

			 internal float[][] KernelX { get { return kernelX; } }
			 internal float[][] KernelY { get { return kernelY; } }
			 internal float ScaleX { get { return this.scaleX; } }
			 internal float ScaleY { get { return this.scaleY; } }
		}

		 private enum LightingType
		{
			 Diffuse = 0,
			 Specular = 1,
		}
	}
}
