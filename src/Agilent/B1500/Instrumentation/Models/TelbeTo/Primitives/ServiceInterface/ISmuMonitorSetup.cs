using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor (measurement) setup of an SMU.
	/// </summary>
	public interface ISmuMonitorSetup
	{
		/// <summary>
		/// Gets or sets the A/D converter the SMU measures with.
		/// </summary>
		IAdcType AdcType { get; set; }

		/// <summary>
		/// Gets the A/D converters the SMU can measure with.
		/// </summary>
		IAdcTypeSet AdcTypes { get; }
	}
}
