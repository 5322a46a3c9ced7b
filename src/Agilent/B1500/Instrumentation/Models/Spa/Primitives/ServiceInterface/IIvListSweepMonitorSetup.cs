namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of a list sweep.
	/// </summary>
	public interface IIvListSweepMonitorSetup
	{
	}
}
