namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Current list sweep setup of an SMU.
	/// </summary>
	public interface ISmuIListSweepSetup
	{
	}
}
