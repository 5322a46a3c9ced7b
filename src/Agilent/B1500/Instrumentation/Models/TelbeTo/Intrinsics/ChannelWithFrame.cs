namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// A <see cref="Channel"/> given by its frame, its channel number within the frame and its slot,
	/// e.g. a channel of an instrument other than the first one, or a null unit's channel.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public class ChannelWithFrame : Channel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChannelWithFrame"/> class.
		/// </summary>
		/// <param name="frameIndex">The zero-based frame index.</param>
		/// <param name="slotNumber">The channel number within the frame (1 or 2).</param>
		/// <param name="slot">The module slot of the channel.</param>
		public ChannelWithFrame(int frameIndex, int slotNumber, ModuleSlot slot)
			: base(frameIndex, slotNumber, slot)
		{
		}
	}
}
