using System;

namespace Agilent.B1500.Instrumentation.Models.DalroVik.Primitives
{
	/// <summary>
	/// The configuration of a switching matrix. A new instance describes a system without a matrix.
	/// </summary>
	public class MatrixConfiguration
	{
		/// <summary>
		/// Initializes a new instance describing a system without a matrix.
		/// </summary>
		public MatrixConfiguration()
		{
		}
	}
}
