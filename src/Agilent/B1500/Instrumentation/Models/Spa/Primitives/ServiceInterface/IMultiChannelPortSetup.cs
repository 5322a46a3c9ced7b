namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Port setup of several channel units.
	/// </summary>
	public interface IMultiChannelPortSetup
	{
		/// <summary>
		/// Gets the port setups of the channel units.
		/// </summary>
		IPortSetupSequence Sequence { get; }
	}
}
