namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a list sweep monitors no channel.
	/// </summary>
	public class IvListSweepMonitoringException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public IvListSweepMonitoringException()
			: base("A list sweep needs at least one monitored channel.")
		{
		}
	}
}
