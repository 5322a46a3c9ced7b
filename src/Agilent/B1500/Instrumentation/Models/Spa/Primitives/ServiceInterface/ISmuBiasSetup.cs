namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Bias (DC output) setup of an SMU.
	/// </summary>
	public interface ISmuBiasSetup
	{
	}
}
