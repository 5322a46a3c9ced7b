namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Pulse setup of several SPGU channels.
	/// </summary>
	public interface IMultiChannelSpguPulseSetup
	{
	}
}
