namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the monitor wait time coefficient is outside its range.
	/// </summary>
	public class WaitTimeMonitorCoeffOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public WaitTimeMonitorCoeffOutOfRangeException(double minimum, double maximum)
			: base("The monitor wait time coefficient is out of range: " + Format(minimum) +
				" <= value <= " + Format(maximum) + ".")
		{
		}
	}
}
