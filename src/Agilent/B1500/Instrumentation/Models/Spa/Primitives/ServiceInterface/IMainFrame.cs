namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// A mainframe of the instrument: its identity and power-line frequency.
	/// </summary>
	public interface IMainFrame
	{
	}
}
