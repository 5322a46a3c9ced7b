namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor setup of a time-domain sampling.
	/// </summary>
	public interface IIvtSamplingMonitorSetup
	{
	}
}
