using System;
using System.Globalization;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A double value qualified by its significant digits, its resolution and its validity. The
	/// value is kept rounded to the resolution (when positive) and to the significant digits.
	/// </summary>
	public class QualifiedDouble : IQualifiedDouble
	{
		/// <summary>
		/// The number of decimal digits a double holds reliably; coarser digit counts round.
		/// </summary>
		private const int DoubleDigits = 15;

		private double value;
		private readonly int significantDigits;
		private readonly double resolution;
		private ValidityQualifier validity;

		/// <summary>
		/// Initializes a new valid instance with unlimited significant digits and no resolution.
		/// </summary>
		/// <param name="value">The value.</param>
		public QualifiedDouble(double value)
			: this(value, int.MaxValue, 0.0, new ValidValidityQualifier())
		{
		}

		/// <summary>
		/// Initializes a new instance of the QualifiedDouble class.
		/// </summary>
		/// <param name="value">The value; it is rounded to the resolution and the significant digits.</param>
		/// <param name="significantDigits">The number of significant digits; int.MaxValue for unlimited.</param>
		/// <param name="resolution">The resolution; 0 or NaN for none.</param>
		/// <param name="validity">The validity of the value.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="significantDigits"/> is less than 1.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="validity"/> is null.</exception>
		public QualifiedDouble(double value, int significantDigits, double resolution, ValidityQualifier validity)
		{
			if (significantDigits < 1)
			{
				throw new ArgumentOutOfRangeException("significantDigits");
			}
			this.significantDigits = significantDigits;
			this.resolution = resolution;
			this.validity = Verify.NotNull(validity);
			this.value = this.Adjust(value);
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original.</param>
		protected QualifiedDouble(QualifiedDouble x)
		{
			Verify.NotNull(x);
			this.value = x.value;
			this.significantDigits = x.significantDigits;
			this.resolution = x.resolution;
			this.validity = x.validity;
		}

		/// <summary>
		/// Gets or sets the value; a value set is rounded to the resolution and the significant digits.
		/// </summary>
		public double Value
		{
			get { return this.value; }
			set { this.value = this.Adjust(value); }
		}

		/// <summary>
		/// Gets the resolution of the value; 0 or NaN when the value is not quantized.
		/// </summary>
		public double Resolution
		{
			get { return this.resolution; }
		}

		/// <summary>
		/// Gets or sets the validity qualifier of the value.
		/// </summary>
		/// <exception cref="ArgumentNullException">The value set is null.</exception>
		public ValidityQualifier ValidityBase
		{
			get { return this.validity; }
			set { this.validity = Verify.NotNull(value); }
		}

		/// <summary>
		/// Creates an independent copy of this qualified double.
		/// </summary>
		/// <returns>A new qualified double with the same value and qualifiers.</returns>
		public virtual object Clone()
		{
			return new QualifiedDouble(this);
		}

		/// <summary>
		/// Returns the value in the invariant culture.
		/// </summary>
		/// <returns>The value as a string.</returns>
		public override string ToString()
		{
			return this.value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Rounds a value to the resolution and then to the significant digits. NaN and infinities
		/// are kept as they are.
		/// </summary>
		private double Adjust(double x)
		{
			if (double.IsNaN(x) || double.IsInfinity(x))
			{
				return x;
			}
			double steps = x / this.resolution;
			if ((0.0 < this.resolution) && !double.IsInfinity(this.resolution) && !double.IsInfinity(steps))
			{
				// Multiplying back leaves binary noise (1235 * 1e-9); the rounding to the digits a
				// double holds removes it.
				x = RoundToDigits(Math.Round(steps, MidpointRounding.AwayFromZero) * this.resolution, DoubleDigits);
			}
			if (this.significantDigits < DoubleDigits)
			{
				x = RoundToDigits(x, this.significantDigits);
			}
			return x;
		}

		/// <summary>
		/// Rounds a finite value to the specified number of significant decimal digits (at most
		/// the digits a double holds) through its decimal text, which gives the nearest double.
		/// </summary>
		private static double RoundToDigits(double x, int digits)
		{
			string text = x.ToString("E" + (digits - 1).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
