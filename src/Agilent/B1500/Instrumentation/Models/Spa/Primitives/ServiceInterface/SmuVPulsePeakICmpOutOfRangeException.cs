namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the current compliance of a voltage pulse is beyond what the SMU can hold.
	/// </summary>
	public class SmuVPulsePeakICmpOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuVPulsePeakICmpOutOfRangeException(string smuName, double minimum, double maximum)
			: base("The current compliance of the voltage pulse is out of range for " + smuName +
				": " + Format(minimum) + " A <= value <= " + Format(maximum) + " A.")
		{
		}
	}
}
