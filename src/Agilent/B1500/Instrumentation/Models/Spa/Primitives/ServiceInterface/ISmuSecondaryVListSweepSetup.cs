namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary voltage list sweep setup of an SMU.
	/// </summary>
	public interface ISmuSecondaryVListSweepSetup
	{
	}
}
