namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a current compliance lies beyond the power range the SMU affords at the voltage
	/// pulse peaks.
	/// </summary>
	public class SmuVPulsePeakICmpOutOfPowerRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuVPulsePeakICmpOutOfPowerRangeException(string smuName, double minimum,
			double maximum)
			: base("The current compliance is beyond the power range of " + smuName +
				" at the voltage pulse peaks: " + Format(minimum) + " A <= value <= " +
				Format(maximum) + " A.")
		{
		}
	}
}
