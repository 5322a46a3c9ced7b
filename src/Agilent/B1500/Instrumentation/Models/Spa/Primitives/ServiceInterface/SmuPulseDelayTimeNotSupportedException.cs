namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a pulse delay time is set on an SMU whose pulse delay is fixed.
	/// </summary>
	public class SmuPulseDelayTimeNotSupportedException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="smuName">Name of the SMU kind (its qualifier) or of the SMU.</param>
		public SmuPulseDelayTimeNotSupportedException(string smuName)
			: base(smuName + " does not support changing the pulse delay time.")
		{
		}
	}
}
