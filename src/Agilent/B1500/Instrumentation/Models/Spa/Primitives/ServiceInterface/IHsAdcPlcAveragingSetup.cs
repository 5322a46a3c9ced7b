namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Averaging over power-line cycles of the high-speed A/D converter.
	/// </summary>
	public interface IHsAdcPlcAveragingSetup
	{
	}
}
