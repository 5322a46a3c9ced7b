namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Arbitrary linear waveform setup of several SPGU channels.
	/// </summary>
	public interface IMultiChannelSpguAlwgSetup
	{
	}
}
