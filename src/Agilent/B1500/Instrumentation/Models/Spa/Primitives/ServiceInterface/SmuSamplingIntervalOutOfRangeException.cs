namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the sampling interval is outside its range.
	/// </summary>
	public class SmuSamplingIntervalOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuSamplingIntervalOutOfRangeException(double minimum, double maximum)
			: base("The sampling interval is out of range: " + Format(minimum) + " s <= value <= " +
				Format(maximum) + " s.")
		{
		}
	}
}
