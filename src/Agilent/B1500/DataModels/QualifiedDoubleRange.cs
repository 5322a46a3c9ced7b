using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A range of qualified doubles, given by its two ends.
	/// </summary>
	public class QualifiedDoubleRange : IQualifiedDoubleRange
	{
		private readonly IQualifiedDouble minValue;
		private readonly IQualifiedDouble maxValue;

		/// <summary>
		/// Initializes a new instance whose ends are both 0; the ends are then set through
		/// <see cref="MinValue"/> and <see cref="MaxValue"/>.
		/// </summary>
		public QualifiedDoubleRange()
			: this(new QualifiedDouble(0.0), new QualifiedDouble(0.0))
		{
		}

		/// <summary>
		/// Initializes a new instance of the QualifiedDoubleRange class.
		/// </summary>
		/// <param name="minValue">The lower end.</param>
		/// <param name="maxValue">The upper end.</param>
		/// <exception cref="ArgumentNullException">An end is null.</exception>
		public QualifiedDoubleRange(IQualifiedDouble minValue, IQualifiedDouble maxValue)
		{
			this.minValue = Verify.NotNull(minValue);
			this.maxValue = Verify.NotNull(maxValue);
		}

		/// <summary>
		/// Gets the lower end of the range.
		/// </summary>
		public IQualifiedDouble MinValue
		{
			get { return this.minValue; }
		}

		/// <summary>
		/// Gets the upper end of the range.
		/// </summary>
		public IQualifiedDouble MaxValue
		{
			get { return this.maxValue; }
		}
	}
}
