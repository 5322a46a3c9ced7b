namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Controls the selector that switches channels between an SMU and an auxiliary unit.
	/// </summary>
	public interface ISelectorController
	{
	}
}
