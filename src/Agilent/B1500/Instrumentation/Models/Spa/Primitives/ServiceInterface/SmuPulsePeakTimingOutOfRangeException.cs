namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the pulse delay of an SMU does not leave the pulse within the period.
	/// </summary>
	public class SmuPulsePeakTimingOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="unitName">Name of the SMU (its descriptor text).</param>
		/// <param name="delay">The pulse delay, in seconds.</param>
		/// <param name="duration">The pulse width, in seconds.</param>
		/// <param name="maximumDelay">The largest pulse delay allowed, in seconds.</param>
		/// <param name="period">The pulse period, in seconds.</param>
		public SmuPulsePeakTimingOutOfRangeException(string unitName, double delay, double duration,
			double maximumDelay, double period)
			: base("The pulse delay of " + unitName + " is out of range for a width of " +
				Format(duration) + " s and a period of " + Format(period) + " s: " + Format(delay) +
				" s > " + Format(maximumDelay) + " s.")
		{
		}
	}
}
