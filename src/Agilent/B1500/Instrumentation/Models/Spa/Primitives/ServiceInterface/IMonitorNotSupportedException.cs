namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when current monitoring is asked of an SMU that cannot measure current.
	/// </summary>
	public class IMonitorNotSupportedException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="unitName">Name of the SMU (its descriptor text).</param>
		public IMonitorNotSupportedException(string unitName)
			: base("Current monitoring is not supported by " + unitName + ".")
		{
		}
	}
}
