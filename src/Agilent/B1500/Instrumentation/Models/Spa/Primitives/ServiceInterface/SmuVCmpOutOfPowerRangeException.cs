namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a voltage compliance lies beyond the power range the SMU affords at the given
	/// current source.
	/// </summary>
	public class SmuVCmpOutOfPowerRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="limit">The largest magnitude allowed.</param>
		public SmuVCmpOutOfPowerRangeException(string smuName, double limit)
			: base("The voltage compliance is beyond the power range of " + smuName +
				" at the given current source: |value| <= " + Format(limit) + " V.")
		{
		}
	}
}
