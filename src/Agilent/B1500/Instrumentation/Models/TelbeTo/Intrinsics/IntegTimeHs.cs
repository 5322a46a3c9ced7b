using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the integration time of the high-speed A/D converter: a mode (the derived class) and an
	/// integral coefficient whose meaning and bounds the mode gives.
	/// </summary>
	/// <remarks>
	/// <see cref="IntegTimeHsAuto"/> leaves the aperture to the instrument, <see cref="IntegTimeHsManual"/>
	/// gives it in microseconds and <see cref="IntegTimeHsPlc"/> in power line cycles. Every mode keeps the
	/// power-line frequency it was created for.
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	public abstract class IntegTimeHs : ICloneable
	{
		/// <summary>
		/// The power-line frequency of the instrument.
		/// </summary>
		private readonly SystLfr.Frequencies lineFrequency;
		/// <summary>
		/// The coefficient, always within <see cref="MinCoeff"/> and <see cref="MaxCoeff"/>.
		/// </summary>
		private int coeff;

		/// <summary>
		/// Initializes a new instance of the IntegTimeHs class.
		/// </summary>
		/// <param name="lineFrequency">The power-line frequency of the instrument.</param>
		/// <param name="coeff">The initial coefficient.</param>
		protected IntegTimeHs(SystLfr.Frequencies lineFrequency, int coeff)
		{
			this.lineFrequency = lineFrequency;
			this.coeff = coeff;
		}

		/// <summary>
		/// Gets or sets the coefficient of the integration time.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The value set is below <see cref="MinCoeff"/> or above
		/// <see cref="MaxCoeff"/>.</exception>
		public int Coeff
		{
			get
			{
				return this.coeff;
			}
			set
			{
				if (value < this.MinCoeff || value > this.MaxCoeff)
				{
					throw new ArgumentOutOfRangeException("value", value, "The coefficient must be from " + this.MinCoeff + " to " + this.MaxCoeff + ".");
				}
				this.coeff = value;
			}
		}

		/// <summary>
		/// Gets the smallest coefficient of the mode.
		/// </summary>
		public abstract int MinCoeff { get; }

		/// <summary>
		/// Gets the largest coefficient of the mode.
		/// </summary>
		public abstract int MaxCoeff { get; }

		/// <summary>
		/// Gets the power-line frequency in hertz.
		/// </summary>
		protected double LineFrequencyHz
		{
			get
			{
				return (double)(int)this.lineFrequency;
			}
		}

		/// <summary>
		/// Creates a copy of this integration time.
		/// </summary>
		/// <returns>A new integration time of the same mode, coefficient and power-line frequency.</returns>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
