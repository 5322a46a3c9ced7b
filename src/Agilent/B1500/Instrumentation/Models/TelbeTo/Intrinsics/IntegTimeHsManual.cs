namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a manual integration time of the high-speed A/D converter: the coefficient is the aperture
	/// time in microseconds, from 8 (8 us) to 2000000 (2 s), the aperture range of the instrument.
	/// </summary>
	/// <remarks>
	/// A new instance holds the aperture of 0.1 power line cycle: 2000 us at 50 Hz, 1667 us at 60 Hz.
	/// </remarks>
	/// <threadsafety static="true" instance="false"/>
	public class IntegTimeHsManual : IntegTimeHs
	{
		/// <summary>
		/// The length of one coefficient step, 1 us.
		/// </summary>
		private const double Unit = 1e-6;

		/// <summary>
		/// Initializes a new instance of the IntegTimeHsManual class with the aperture of 0.1 power line cycle.
		/// </summary>
		/// <param name="lineFrequency">The power-line frequency of the instrument.</param>
		public IntegTimeHsManual(SystLfr.Frequencies lineFrequency)
			: base(lineFrequency, (int)System.Math.Round(0.1 / (int)lineFrequency / Unit))
		{
		}

		/// <summary>
		/// Gets the smallest coefficient, 8 (8 us).
		/// </summary>
		public override int MinCoeff
		{
			get
			{
				return 8;
			}
		}

		/// <summary>
		/// Gets the largest coefficient, 2000000 (2 s).
		/// </summary>
		public override int MaxCoeff
		{
			get
			{
				return 2000000;
			}
		}

		/// <summary>
		/// Returns the aperture time.
		/// </summary>
		/// <returns>The aperture time in seconds, the coefficient times 1 us.</returns>
		public double ToSeconds()
		{
			return this.Coeff * Unit;
		}
	}
}
