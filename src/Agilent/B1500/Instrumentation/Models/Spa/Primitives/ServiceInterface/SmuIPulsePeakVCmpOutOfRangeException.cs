namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the voltage compliance of a current pulse is beyond what the SMU can hold.
	/// </summary>
	public class SmuIPulsePeakVCmpOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuIPulsePeakVCmpOutOfRangeException(string smuName, double minimum, double maximum)
			: base("The voltage compliance of the current pulse is out of range for " + smuName +
				": " + Format(minimum) + " V <= value <= " + Format(maximum) + " V.")
		{
		}
	}
}
