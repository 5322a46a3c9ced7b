namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of channel unit monitor setups.
	/// </summary>
	public interface IMonitorSetupSequence
	{
		/// <summary>
		/// Gets the monitor setup at the specified index.
		/// </summary>
		IChannelUnitMonitorSetup this[int index] { get; }
	}
}
