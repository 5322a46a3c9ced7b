using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A double value qualified by its resolution, its significant digits and its validity.
	/// </summary>
	public interface IQualifiedDouble : ICloneable
	{
		/// <summary>
		/// Gets or sets the value; a value set is adjusted to the resolution and the significant
		/// digits.
		/// </summary>
		double Value { get; set; }

		/// <summary>
		/// Gets the resolution of the value; 0 or NaN when the value is not quantized.
		/// </summary>
		double Resolution { get; }
	}
}
