namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Timing setup of a list sweep.
	/// </summary>
	public interface IIvListSweepTimingSetup
	{
	}
}
