using System.Drawing;

using System.Drawing.Drawing2D;



namespace NorvoZo
{
	/// <summary>
	/// Class that defines a graphics attribute where a transformation can be applied to.
	/// </summary>
	internal abstract class ITransformAttribute
	{


		internal Matrix m_mtxMatrix = null;


		#region " internal members "

		// applies transformation to graphics path
		internal void ApplyTransformation(GraphicsPath graphicsPath, ref GraphicsPath clipPath)
		{

			if(this.m_mtxMatrix != null)
			{
				graphicsPath.Transform(this.m_mtxMatrix);

				if (clipPath != null)
				{
					clipPath.Transform(this.m_mtxMatrix);
				}

			}

		}


		// applies transformation to rectangle
		internal RectangleF ApplyTransformation(RectangleF bounds)
		{

			if(this.m_mtxMatrix != null)
			{

				GraphicsPath gp = new GraphicsPath();
				
				gp.AddRectangle(bounds);
				gp.Transform(this.m_mtxMatrix);
				return gp.GetBounds();

			}

			return bounds;
		}

		// applies the transformation to a PointF array
		internal PointF[] ApplyTransformation(params PointF[] points)
		{

			if(this.m_mtxMatrix != null)
			{

				GraphicsPath gp = new GraphicsPath();


				gp.AddLines(points);
				gp.Transform(this.m_mtxMatrix);
				return gp.PathPoints;

			}

			return points;
		}
		#endregion

	}
}
