namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a module slot of an instrument, as a channel unit exposes it.
	/// </summary>
	public interface ISlot
	{
	}
}
