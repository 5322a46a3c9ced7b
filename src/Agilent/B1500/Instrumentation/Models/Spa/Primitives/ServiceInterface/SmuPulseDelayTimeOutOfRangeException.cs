namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a pulse delay time is outside the range the SMU affords.
	/// </summary>
	public class SmuPulseDelayTimeOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public SmuPulseDelayTimeOutOfRangeException(string smuName, double minimum, double maximum)
			: base("The pulse delay time is out of range for " + smuName + ": " + Format(minimum) +
				" s <= value <= " + Format(maximum) + " s.")
		{
		}
	}
}
