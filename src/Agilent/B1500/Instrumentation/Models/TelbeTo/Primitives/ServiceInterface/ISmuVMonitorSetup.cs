using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage monitor setup of an SMU.
	/// </summary>
	public interface ISmuVMonitorSetup
	{
		/// <summary>
		/// Gets or sets the voltage measurement ranging.
		/// </summary>
		ISmuVmRanging Ranging { get; set; }

		/// <summary>
		/// Gets the voltage measurement rangings the SMU offers.
		/// </summary>
		ISmuVmRangingSet Rangings { get; }
	}
}
