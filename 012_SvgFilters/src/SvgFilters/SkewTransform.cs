/*
 * Builds the inherited m_mtxMatrix as a shear along x or y from one angle in degrees.
 */
using System;
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class SkewTransform : NorvoZo.ITransformAttribute{		
		private float angle = 0;
		private bool skewX = false;

		internal SkewTransform(float[] values, bool alongX)
		{
			angle = values[0];
			skewX = alongX;
			
			// The shear factor is the angle's tangent, so 45 degrees gives 1; it fills only the
			// slot for the chosen axis.
			float shearX = skewX ? (float)Math.Tan(angle * Math.PI / 180) : 0 ;
			float shearY = skewX ? 0 : (float)Math.Tan(angle * Math.PI / 180) ;

			m_mtxMatrix = new Matrix(1, shearY, shearX, 1, 0, 0);			
		}	
	}//class
}//namespace
