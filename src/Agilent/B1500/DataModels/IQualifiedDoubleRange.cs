using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A range of qualified doubles, given by its two ends.
	/// </summary>
	public interface IQualifiedDoubleRange
	{
		/// <summary>
		/// Gets the lower end of the range.
		/// </summary>
		IQualifiedDouble MinValue { get; }

		/// <summary>
		/// Gets the upper end of the range.
		/// </summary>
		IQualifiedDouble MaxValue { get; }
	}
}
