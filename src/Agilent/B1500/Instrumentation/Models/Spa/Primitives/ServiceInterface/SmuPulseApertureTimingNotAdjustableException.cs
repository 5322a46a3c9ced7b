namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when no measurement delay lets the ADC aperture fit inside the pulse of an SMU.
	/// </summary>
	public class SmuPulseApertureTimingNotAdjustableException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="unitName">Name of the SMU (its descriptor text).</param>
		/// <param name="pulseDelay">The pulse delay, in seconds.</param>
		/// <param name="duration">The pulse width, in seconds.</param>
		/// <param name="aperture">The ADC aperture time, in seconds.</param>
		public SmuPulseApertureTimingNotAdjustableException(string unitName, double pulseDelay,
			double duration, double aperture)
			: base("No measurement delay of " + unitName + " lets an aperture of " +
				Format(aperture) + " s fit in a pulse of delay " + Format(pulseDelay) +
				" s and width " + Format(duration) + " s.")
		{
		}
	}
}
