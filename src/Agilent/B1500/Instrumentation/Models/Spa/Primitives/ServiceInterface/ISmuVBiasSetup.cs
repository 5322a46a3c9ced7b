namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage bias setup of an SMU.
	/// </summary>
	public interface ISmuVBiasSetup
	{
	}
}
