namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a sampling measurement monitors no channel.
	/// </summary>
	public class IvtSamplingMonitoringException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public IvtSamplingMonitoringException()
			: base("A sampling measurement needs at least one monitored channel.")
		{
		}
	}
}
