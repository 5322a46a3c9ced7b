namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage or current pulse setup of an SMU.
	/// </summary>
	public interface ISmuIvPulseSetup
	{
		/// <summary>
		/// Gets the effective pulse, voltage or current.
		/// </summary>
		ISmuPulseSetup Pulse { get; }

		/// <summary>
		/// Gets the current pulse.
		/// </summary>
		ISmuIPulseSetup IPulse { get; }

		/// <summary>
		/// Gets the voltage pulse.
		/// </summary>
		ISmuVPulseSetup VPulse { get; }
	}
}
