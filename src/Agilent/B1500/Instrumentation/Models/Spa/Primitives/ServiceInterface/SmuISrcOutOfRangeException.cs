namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a current source value is beyond what the SMU can output.
	/// </summary>
	public class SmuISrcOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		/// <param name="limit">The largest magnitude allowed.</param>
		public SmuISrcOutOfRangeException(string smuName, double limit)
			: base("The current source value is out of range for " + smuName + ": |value| <= " +
				Format(limit) + " A.")
		{
		}
	}
}
