namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of the semiconductor relays of the selector.
	/// </summary>
	public interface ISelectorSemiconductorRelaySetup
	{
	}
}
