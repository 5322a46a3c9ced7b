using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A qualified double holding an integral value (a count): its resolution is 1, so the value is
	/// rounded to the nearest integer.
	/// </summary>
	public class IntegralQualifiedDouble : QualifiedDouble
	{
		/// <summary>
		/// Initializes a new valid instance of the IntegralQualifiedDouble class.
		/// </summary>
		/// <param name="value">The value; it is rounded to an integer.</param>
		public IntegralQualifiedDouble(double value)
			: this(value, new ValidValidityQualifier())
		{
		}

		/// <summary>
		/// Initializes a new instance of the IntegralQualifiedDouble class.
		/// </summary>
		/// <param name="value">The value; it is rounded to an integer.</param>
		/// <param name="validity">The validity of the value.</param>
		public IntegralQualifiedDouble(double value, ValidityQualifier validity)
			: base(value, int.MaxValue, 1.0, validity)
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original.</param>
		protected IntegralQualifiedDouble(IntegralQualifiedDouble x)
			: base(x)
		{
		}

		/// <summary>
		/// Creates an independent copy of this qualified double.
		/// </summary>
		/// <returns>A new IntegralQualifiedDouble.</returns>
		public override object Clone()
		{
			return new IntegralQualifiedDouble(this);
		}
	}
}
