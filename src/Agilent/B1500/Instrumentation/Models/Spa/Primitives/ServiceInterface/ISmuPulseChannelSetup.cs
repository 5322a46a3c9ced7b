namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Pulse channel setup of an SMU in a multi-channel pulse.
	/// </summary>
	public interface ISmuPulseChannelSetup
	{
		/// <summary>
		/// Gets the descriptor of the SMU.
		/// </summary>
		ISmuDescriptor SmuDscr { get; }
	}
}
