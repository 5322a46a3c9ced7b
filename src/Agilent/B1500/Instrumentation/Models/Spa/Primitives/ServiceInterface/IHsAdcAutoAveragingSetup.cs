namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Auto averaging of the high-speed A/D converter.
	/// </summary>
	public interface IHsAdcAutoAveragingSetup
	{
	}
}
