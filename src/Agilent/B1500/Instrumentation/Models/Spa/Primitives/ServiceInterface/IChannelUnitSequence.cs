namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Ordered collection of channel units.
	/// </summary>
	public interface IChannelUnitSequence
	{
	}
}
