namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents an integration time of the high-speed A/D converter given in power line cycles: the
	/// coefficient is the number of cycles, 1 to 100 (initially 1).
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class IntegTimeHsPlc : IntegTimeHs
	{
		/// <summary>
		/// Initializes a new instance of the IntegTimeHsPlc class with one power line cycle.
		/// </summary>
		/// <param name="lineFrequency">The power-line frequency of the instrument.</param>
		public IntegTimeHsPlc(SystLfr.Frequencies lineFrequency)
			: base(lineFrequency, 1)
		{
		}

		/// <summary>
		/// Gets the smallest coefficient, 1 cycle.
		/// </summary>
		public override int MinCoeff
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Gets the largest coefficient, 100 cycles.
		/// </summary>
		public override int MaxCoeff
		{
			get
			{
				return 100;
			}
		}

		/// <summary>
		/// Returns the integration time.
		/// </summary>
		/// <returns>The integration time in seconds: the number of cycles divided by the power-line frequency, so
		/// 10 cycles at 60 Hz give about 0.1667 s.</returns>
		public double ToSeconds()
		{
			return this.Coeff / this.LineFrequencyHz;
		}
	}
}
