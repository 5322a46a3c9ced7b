namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Bias setup of several channel units.
	/// </summary>
	public interface IMultiChannelBiasSetup
	{
		/// <summary>
		/// Gets the bias setups of the channel units.
		/// </summary>
		IBiasSetupSequence Sequence { get; }
	}
}
