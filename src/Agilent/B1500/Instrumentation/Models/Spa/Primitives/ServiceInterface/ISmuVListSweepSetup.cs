namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage list sweep setup of an SMU.
	/// </summary>
	public interface ISmuVListSweepSetup
	{
	}
}
