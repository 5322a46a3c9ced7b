namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of channel unit port setups.
	/// </summary>
	public interface IPortSetupSequence
	{
		/// <summary>
		/// Gets the port setup at the specified index.
		/// </summary>
		IChannelUnitPortSetup this[int index] { get; }
	}
}
