namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a voltage pulse base or peak is beyond what the SMU can output.
	/// </summary>
	public class SmuVPulseOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuVPulseOutOfRangeException(string smuName, double minimum, double maximum)
			: base("The voltage pulse value is out of range for " + smuName + ": " +
				Format(minimum) + " V <= value <= " + Format(maximum) + " V.")
		{
		}
	}
}
