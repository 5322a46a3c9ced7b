namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of the output after the measurement.
	/// </summary>
	public interface IPostOutputSetup
	{
	}
}
