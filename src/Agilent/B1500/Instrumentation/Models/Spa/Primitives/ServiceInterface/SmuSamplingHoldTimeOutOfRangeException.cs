namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the sampling hold time is outside its range.
	/// </summary>
	public class SmuSamplingHoldTimeOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuSamplingHoldTimeOutOfRangeException(double minimum, double maximum)
			: base("The sampling hold time is out of range: " + Format(minimum) +
				" s <= value <= " + Format(maximum) + " s.")
		{
		}
	}
}
