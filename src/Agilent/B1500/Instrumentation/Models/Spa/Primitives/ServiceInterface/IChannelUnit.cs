using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// A channel unit (module channel) of the instrument.
	/// </summary>
	public interface IChannelUnit
	{
		/// <summary>
		/// Gets the slot of the module the channel belongs to.
		/// </summary>
		ISlot Slot { get; }

		/// <summary>
		/// Gets the channel.
		/// </summary>
		IChannel Channel { get; }
	}
}
