namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary voltage staircase sweep setup of an SMU.
	/// </summary>
	public interface ISmuSecondaryVSweepSetup
	{
	}
}
