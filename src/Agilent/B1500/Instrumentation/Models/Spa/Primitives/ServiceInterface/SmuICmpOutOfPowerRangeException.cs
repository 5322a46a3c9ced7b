namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a current compliance lies beyond the power range the SMU affords at the given
	/// voltage source.
	/// </summary>
	public class SmuICmpOutOfPowerRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="limit">The largest magnitude allowed.</param>
		public SmuICmpOutOfPowerRangeException(string smuName, double limit)
			: base("The current compliance is beyond the power range of " + smuName +
				" at the given voltage source: |value| <= " + Format(limit) + " A.")
		{
		}
	}
}
