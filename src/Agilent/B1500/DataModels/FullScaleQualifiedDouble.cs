using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A valid qualified double kept at the full precision of a double: unlimited significant
	/// digits and no resolution.
	/// </summary>
	public class FullScaleQualifiedDouble : QualifiedDouble
	{
		/// <summary>
		/// Initializes a new instance of the FullScaleQualifiedDouble class.
		/// </summary>
		/// <param name="value">The value.</param>
		public FullScaleQualifiedDouble(double value)
			: base(value, int.MaxValue, 0.0, new ValidValidityQualifier())
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original.</param>
		protected FullScaleQualifiedDouble(FullScaleQualifiedDouble x)
			: base(x)
		{
		}

		/// <summary>
		/// Creates an independent copy of this qualified double.
		/// </summary>
		/// <returns>A new FullScaleQualifiedDouble.</returns>
		public override object Clone()
		{
			return new FullScaleQualifiedDouble(this);
		}
	}
}
