namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of channel unit bias setups.
	/// </summary>
	public interface IBiasSetupSequence
	{
		/// <summary>
		/// Gets the bias setup at the specified index.
		/// </summary>
		IChannelUnitBiasSetup this[int index] { get; }
	}
}
