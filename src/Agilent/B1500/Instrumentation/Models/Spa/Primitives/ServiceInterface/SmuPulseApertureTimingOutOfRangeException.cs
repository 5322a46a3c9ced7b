namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the measurement delay of a pulse leaves no room for the ADC aperture within the
	/// period.
	/// </summary>
	public class SmuPulseApertureTimingOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="delay">The measurement delay, in seconds.</param>
		/// <param name="aperture">The ADC aperture time, in seconds.</param>
		/// <param name="period">The pulse period, in seconds.</param>
		/// <param name="minimumGap">The gap the period must keep after the measurement, in
		/// seconds.</param>
		public SmuPulseApertureTimingOutOfRangeException(double delay, double aperture,
			double period, double minimumGap)
			: base("The measurement delay of " + Format(delay) +
				" s is too long for an aperture of " + Format(aperture) + " s in a period of " +
				Format(period) + " s (gap kept: " + Format(minimumGap) + " s).")
		{
		}
	}
}
