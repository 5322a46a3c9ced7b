namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of a multi-channel staircase sweep.
	/// </summary>
	public interface IMultiChannelIvSweepMonitorSetup
	{
	}
}
