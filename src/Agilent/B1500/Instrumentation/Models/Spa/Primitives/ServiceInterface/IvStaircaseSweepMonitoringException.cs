namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a staircase sweep monitors no channel.
	/// </summary>
	public class IvStaircaseSweepMonitoringException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public IvStaircaseSweepMonitoringException()
			: base("A staircase sweep needs at least one monitored channel.")
		{
		}
	}
}
