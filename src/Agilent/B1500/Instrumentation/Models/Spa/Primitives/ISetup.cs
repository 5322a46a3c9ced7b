namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Instrument setup step: presets a context, checks its parameters and programs the instrument.
	/// </summary>
	public interface ISetup
	{
	}
}
