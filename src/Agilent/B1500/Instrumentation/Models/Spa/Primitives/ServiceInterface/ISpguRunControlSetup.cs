namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Run control setup of the SPGU channels.
	/// </summary>
	public interface ISpguRunControlSetup
	{
	}
}
