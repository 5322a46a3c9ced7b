namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage staircase sweep range setup of an SMU.
	/// </summary>
	public interface ISmuVSweepRangeSetup
	{
	}
}
