namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Load impedance setup of several SPGU channels.
	/// </summary>
	public interface IMultiChannelSpguLoadSetup
	{
	}
}
