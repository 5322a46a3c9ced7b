namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a voltage compliance is beyond what the SMU can hold.
	/// </summary>
	public class SmuVCmpOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="limit">The largest magnitude allowed.</param>
		public SmuVCmpOutOfRangeException(string smuName, double limit)
			: base("The voltage compliance is out of range for " + smuName + ": |value| <= " +
				Format(limit) + " V.")
		{
		}
	}
}
