namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage pulse setup of an SMU.
	/// </summary>
	public interface ISmuVPulseSetup
	{
	}
}
