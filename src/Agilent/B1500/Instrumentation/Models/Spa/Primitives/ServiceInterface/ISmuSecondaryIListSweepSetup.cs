namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary current list sweep setup of an SMU.
	/// </summary>
	public interface ISmuSecondaryIListSweepSetup
	{
	}
}
