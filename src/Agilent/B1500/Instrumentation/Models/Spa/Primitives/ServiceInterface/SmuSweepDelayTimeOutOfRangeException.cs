namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the sweep delay time is outside its range.
	/// </summary>
	public class SmuSweepDelayTimeOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuSweepDelayTimeOutOfRangeException(double minimum, double maximum)
			: base("The sweep delay time is out of range: " + Format(minimum) + " s <= value <= " +
				Format(maximum) + " s.")
		{
		}
	}
}
