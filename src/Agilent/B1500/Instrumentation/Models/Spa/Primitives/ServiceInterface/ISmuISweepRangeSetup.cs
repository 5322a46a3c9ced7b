namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Current staircase sweep range setup of an SMU.
	/// </summary>
	public interface ISmuISweepRangeSetup
	{
	}
}
