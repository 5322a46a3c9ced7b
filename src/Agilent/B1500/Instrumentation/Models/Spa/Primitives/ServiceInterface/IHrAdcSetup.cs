namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of the high-resolution A/D converter.
	/// </summary>
	public interface IHrAdcSetup
	{
	}
}
