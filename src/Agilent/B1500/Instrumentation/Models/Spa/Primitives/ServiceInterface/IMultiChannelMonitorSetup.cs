namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of several channel units.
	/// </summary>
	public interface IMultiChannelMonitorSetup
	{
		/// <summary>
		/// Gets the monitor setups of the channel units.
		/// </summary>
		IMonitorSetupSequence Sequence { get; }
	}
}
