namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Time-domain sampling setup of an SMU.
	/// </summary>
	public interface ISmuSamplingSetup
	{
	}
}
