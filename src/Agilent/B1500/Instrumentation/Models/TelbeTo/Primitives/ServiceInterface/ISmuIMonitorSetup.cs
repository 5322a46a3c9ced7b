using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Current monitor setup of an SMU.
	/// </summary>
	public interface ISmuIMonitorSetup
	{
		/// <summary>
		/// Gets or sets the current measurement ranging.
		/// </summary>
		ISmuImRanging Ranging { get; set; }

		/// <summary>
		/// Gets the current measurement rangings the SMU offers.
		/// </summary>
		ISmuImRangingSet Rangings { get; }
	}
}
