namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the number of samples is outside the range of the sampling mode.
	/// </summary>
	public class SmuSamplingCountOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		/// <param name="mode">Name of the sampling mode the range belongs to.</param>
		public SmuSamplingCountOutOfRangeException(int minimum, int maximum, string mode)
			: base("The sampling count is out of range for the " + mode + " sampling mode: " +
				minimum + " <= value <= " + maximum + ".")
		{
		}
	}
}
