namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the number of points a sampling measurement monitors (channels times samples)
	/// is outside its range.
	/// </summary>
	public class IvtSamplingMonitoringTotalOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest total allowed.</param>
		/// <param name="maximum">The largest total allowed.</param>
		public IvtSamplingMonitoringTotalOutOfRangeException(int minimum, int maximum)
			: base("The number of monitored points (channels x samples) is out of range: " +
				minimum + " <= total <= " + maximum + ".")
		{
		}
	}
}
