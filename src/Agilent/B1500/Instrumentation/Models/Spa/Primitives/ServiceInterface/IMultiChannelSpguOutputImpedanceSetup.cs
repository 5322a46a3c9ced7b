namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Output impedance setup of several SPGU channels.
	/// </summary>
	public interface IMultiChannelSpguOutputImpedanceSetup
	{
	}
}
