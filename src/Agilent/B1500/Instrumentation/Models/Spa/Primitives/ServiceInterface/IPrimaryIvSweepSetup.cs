namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Primary sweep of a staircase sweep.
	/// </summary>
	public interface IPrimaryIvSweepSetup
	{
	}
}
