namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Timing setup of a staircase sweep.
	/// </summary>
	public interface IIvSweepTimingSetup
	{
	}
}
