namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the pulse averaging count is outside its range.
	/// </summary>
	public class SmuPulseAveragingCountOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuPulseAveragingCountOutOfRangeException(int minimum, int maximum)
			: base("The pulse averaging count is out of range: " + minimum + " <= value <= " +
				maximum + ".")
		{
		}
	}
}
