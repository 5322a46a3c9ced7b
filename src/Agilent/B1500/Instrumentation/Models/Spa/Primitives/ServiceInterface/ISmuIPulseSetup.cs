namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Current pulse setup of an SMU.
	/// </summary>
	public interface ISmuIPulseSetup
	{
	}
}
