namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Current bias setup of an SMU.
	/// </summary>
	public interface ISmuIBiasSetup
	{
	}
}
