namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of one averaging mode of the high-speed A/D converter.
	/// </summary>
	public interface IHsAdcAveragingSetup
	{
	}
}
