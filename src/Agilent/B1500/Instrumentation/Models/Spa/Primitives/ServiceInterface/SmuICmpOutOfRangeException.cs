namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a current compliance is beyond what the SMU can hold.
	/// </summary>
	public class SmuICmpOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="limit">The largest magnitude allowed.</param>
		public SmuICmpOutOfRangeException(string smuName, double limit)
			: base("The current compliance is out of range for " + smuName + ": |value| <= " +
				Format(limit) + " A.")
		{
		}
	}
}
