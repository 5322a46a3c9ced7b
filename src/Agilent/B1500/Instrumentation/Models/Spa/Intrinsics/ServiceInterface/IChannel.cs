namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a measurement channel of an instrument, as a channel unit exposes it.
	/// </summary>
	public interface IChannel
	{
	}
}
