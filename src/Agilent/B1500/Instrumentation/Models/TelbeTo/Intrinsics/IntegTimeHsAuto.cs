namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the automatic integration time of the high-speed A/D converter: the instrument chooses the
	/// aperture; the coefficient (1 to 1023, initially 1) multiplies the number of samples averaged.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public class IntegTimeHsAuto : IntegTimeHs
	{
		/// <summary>
		/// Initializes a new instance of the IntegTimeHsAuto class with the coefficient 1.
		/// </summary>
		/// <param name="lineFrequency">The power-line frequency of the instrument.</param>
		public IntegTimeHsAuto(SystLfr.Frequencies lineFrequency)
			: base(lineFrequency, 1)
		{
		}

		/// <summary>
		/// Gets the smallest coefficient, 1.
		/// </summary>
		public override int MinCoeff
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Gets the largest coefficient, 1023.
		/// </summary>
		public override int MaxCoeff
		{
			get
			{
				return 1023;
			}
		}
	}
}
