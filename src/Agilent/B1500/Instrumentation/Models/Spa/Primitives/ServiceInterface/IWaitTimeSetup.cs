namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Wait time setup of the source and measurement.
	/// </summary>
	public interface IWaitTimeSetup
	{
	}
}
