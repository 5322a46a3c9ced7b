namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Pulse setup of several SMU channels.
	/// </summary>
	public interface IMultiChannelIvPulseSetup
	{
		/// <summary>
		/// Gets the pulse channel setups of the SMUs.
		/// </summary>
		ISmuIvPulseChannelSetupSequence Sequence { get; }
	}
}
