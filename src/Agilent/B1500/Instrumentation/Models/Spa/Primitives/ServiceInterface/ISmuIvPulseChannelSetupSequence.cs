namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of SMU pulse channel setups.
	/// </summary>
	public interface ISmuIvPulseChannelSetupSequence
	{
		/// <summary>
		/// Gets the pulse channel setup at the specified index.
		/// </summary>
		ISmuIvPulseChannelSetup this[int index] { get; }
	}
}
