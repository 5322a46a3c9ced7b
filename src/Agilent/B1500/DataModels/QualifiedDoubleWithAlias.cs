using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A qualified double shown by an alias instead of its number, e.g. a power compliance of 0 W
	/// shown as "OFF".
	/// </summary>
	public class QualifiedDoubleWithAlias : QualifiedDouble
	{
		private readonly string alias;

		/// <summary>
		/// Initializes a new valid instance whose value is 0.
		/// </summary>
		/// <param name="alias">The alias.</param>
		public QualifiedDoubleWithAlias(string alias)
			: this(0.0, int.MaxValue, 0.0, new ValidValidityQualifier(), alias)
		{
		}

		/// <summary>
		/// Initializes a new instance of the QualifiedDoubleWithAlias class.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="significantDigits">The number of significant digits; int.MaxValue for unlimited.</param>
		/// <param name="resolution">The resolution; 0 or NaN for none.</param>
		/// <param name="validity">The validity of the value.</param>
		/// <param name="alias">The alias.</param>
		/// <exception cref="ArgumentNullException"><paramref name="alias"/> is null.</exception>
		public QualifiedDoubleWithAlias(double value, int significantDigits, double resolution, ValidityQualifier validity, string alias)
			: base(value, significantDigits, resolution, validity)
		{
			this.alias = Verify.NotNull(alias);
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original.</param>
		protected QualifiedDoubleWithAlias(QualifiedDoubleWithAlias x)
			: base(x)
		{
			this.alias = x.alias;
		}

		/// <summary>
		/// Creates an independent copy of this qualified double, alias included.
		/// </summary>
		/// <returns>A new QualifiedDoubleWithAlias.</returns>
		public override object Clone()
		{
			return new QualifiedDoubleWithAlias(this);
		}

		/// <summary>
		/// Returns the alias.
		/// </summary>
		/// <returns>The alias.</returns>
		public override string ToString()
		{
			return this.alias;
		}
	}
}
