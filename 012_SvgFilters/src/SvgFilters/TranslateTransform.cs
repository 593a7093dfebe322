/*
 * Builds the inherited m_mtxMatrix as a pure translation from one or two values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class TranslateTransform : NorvoZo.ITransformAttribute{		
		private System.Drawing.PointF offset = new System.Drawing.PointF(0,0);

		internal TranslateTransform(float[] values)
		{
			float x = values[0];		
			// A single value shifts only along x; y then defaults to 0.
			float y = values.Length > 1 ? values[1] : 0 ;

			offset = new System.Drawing.PointF(x, y);
		
			m_mtxMatrix = new Matrix();
			
			m_mtxMatrix.Translate(offset.X, offset.Y);			
		}
	
	}//class
}//namespace
