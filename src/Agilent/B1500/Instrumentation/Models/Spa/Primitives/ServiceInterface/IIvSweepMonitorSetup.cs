namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of a staircase sweep.
	/// </summary>
	public interface IIvSweepMonitorSetup
	{
	}
}
