/*
 * Builds the inherited m_mtxMatrix from six values in Matrix constructor order; ScaleX returns the
 * first of them.
 */
using System.Drawing.Drawing2D;
using NorvoZo;

namespace SvgFilters{
	internal class MatrixTransform : NorvoZo.ITransformAttribute{		
		private float[] elements = new float[6];

		/// <summary>
		/// values needs at least six elements, and the array is kept by reference.
		/// </summary>
		internal MatrixTransform(float[] values)
		{
			elements = values;
		
			m_mtxMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
		}		
		
		internal float ScaleX{
			get{
				return elements[0];
			}
		}		
	}//class
}//namespace
