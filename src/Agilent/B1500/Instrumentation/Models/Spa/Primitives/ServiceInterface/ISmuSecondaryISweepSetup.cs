namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary current staircase sweep setup of an SMU.
	/// </summary>
	public interface ISmuSecondaryISweepSetup
	{
	}
}
