namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage or current pulse channel setup of an SMU.
	/// </summary>
	public interface ISmuIvPulseChannelSetup
	{
	}
}
