namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the hold time of the pulsed list sweep is outside its range.
	/// </summary>
	public class SmuIvPulseListSweepHoldTimeOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuIvPulseListSweepHoldTimeOutOfRangeException(double minimum, double maximum)
			: base("The hold time of the pulsed list sweep is out of range: " + Format(minimum) +
				" s <= value <= " + Format(maximum) + " s.")
		{
		}
	}
}
