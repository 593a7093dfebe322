/*
 * Builds the inherited m_mtxMatrix as a rotation by an angle in degrees about an optional center
 * point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class RotateTransform : NorvoZo.ITransformAttribute{		
		private float angle = 0;
		private System.Drawing.PointF center = new System.Drawing.PointF(0,0);

		internal RotateTransform(float[] values)
		{
			angle = values[0];
			
			// One value rotates about the origin; with two values the center's y is 0, with three
			// it is values[2].
			if(values.Length > 1)
			{
				float x = values[1];		
				float y = values.Length == 3 ? values[2] : 0 ;

				center = new System.Drawing.PointF(x, y);
			}
		
			m_mtxMatrix = new Matrix();
			
			m_mtxMatrix.RotateAt(angle, center);
			
		}
	
	}//class
}//namespace
