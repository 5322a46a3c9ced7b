namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of several SMUs.
	/// </summary>
	public interface IMultiChannelSmuMonitorSetup
	{
		/// <summary>
		/// Gets the monitor setups of the SMUs.
		/// </summary>
		IMonitorSetupSequence Sequence { get; }
	}
}
