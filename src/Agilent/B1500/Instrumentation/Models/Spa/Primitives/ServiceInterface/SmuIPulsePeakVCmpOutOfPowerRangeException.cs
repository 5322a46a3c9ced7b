namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a voltage compliance lies beyond the power range the SMU affords at the current
	/// pulse peaks.
	/// </summary>
	public class SmuIPulsePeakVCmpOutOfPowerRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuIPulsePeakVCmpOutOfPowerRangeException(string smuName, double minimum,
			double maximum)
			: base("The voltage compliance is beyond the power range of " + smuName +
				" at the current pulse peaks: " + Format(minimum) + " V <= value <= " +
				Format(maximum) + " V.")
		{
		}
	}
}
