using System.Drawing;
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class ScaleTransform : NorvoZo.ITransformAttribute{		
		private PointF scale = new PointF();

		/// <summary>
		/// One value scales both axes the same.
		/// </summary>
		internal ScaleTransform(params float[] values)
		{
			float x = values[0];		
			float y = values.Length > 1 ? values[1] : x ;

			scale = new PointF(x, y);

			m_mtxMatrix = new Matrix();
			
			m_mtxMatrix.Scale(scale.X, scale.Y);			
		}

		/// <summary>
		/// This constructor sets the factors and builds the matrix from them.
		/// </summary>
		internal ScaleTransform(PointF factors)
		{
			scale = factors;

			m_mtxMatrix = new Matrix();

			m_mtxMatrix.Scale(scale.X, scale.Y);
		}
		
		internal float ScaleX{
			get{
				return scale.X;
			}
		}
	}//class
}//namespace
