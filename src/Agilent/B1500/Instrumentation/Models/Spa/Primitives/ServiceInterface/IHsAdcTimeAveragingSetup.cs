namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Averaging over a time of the high-speed A/D converter.
	/// </summary>
	public interface IHsAdcTimeAveragingSetup
	{
	}
}
