using System;
using System.Globalization;
using IChannel = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.IChannel;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// A source/measure channel of the control unit: the channel <see cref="SlotNumber"/> (1 or 2)
	/// of the instrument in frame <see cref="FrameIndex"/>, in the module slot <see cref="Slot"/>.
	/// Commands address it by <see cref="SlotNumber"/> (":SOUR2:VOLT ..." for channel 2), and the
	/// frame index selects the instrument session. Channels are equal when frame, channel and slot
	/// are; they order by <see cref="Number"/>, then by slot number.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public class Channel : IChannel, IComparable
	{
		/// <summary>
		/// No channel (number 0, no slot).
		/// </summary>
		public static readonly Channel Null = new Channel(0, 0, null);

		/// <summary>
		/// Channel 1 of the first frame.
		/// </summary>
		public static readonly Channel Ch1 = new Channel(0, 1, ModuleSlot.Slot1);

		/// <summary>
		/// Channel 2 of the first frame.
		/// </summary>
		public static readonly Channel Ch2 = new Channel(0, 2, ModuleSlot.Slot2);

		private readonly int frameIndex;
		private readonly int slotNumber;
		private readonly ModuleSlot slot;

		/// <summary>
		/// Initializes a new instance of the <see cref="Channel"/> class.
		/// </summary>
		/// <param name="frameIndex">The zero-based frame index.</param>
		/// <param name="slotNumber">The channel number within the frame (1 or 2; 0 for no channel).</param>
		/// <param name="slot">The module slot; null for no channel.</param>
		protected Channel(int frameIndex, int slotNumber, ModuleSlot slot)
		{
			this.frameIndex = frameIndex;
			this.slotNumber = slotNumber;
			this.slot = slot;
		}

		#region Properties
		/// <summary>
		/// Gets the channel number across frames, frame index * 100 + <see cref="SlotNumber"/>
		/// (e.g. 102 for channel 2 of frame 1).
		/// </summary>
		public int Number
		{
			get
			{
				return this.frameIndex * 100 + this.slotNumber;
			}
		}

		/// <summary>
		/// Gets the channel number within its frame, the suffix of the channel's commands.
		/// </summary>
		public int SlotNumber
		{
			get
			{
				return this.slotNumber;
			}
		}

		/// <summary>
		/// Gets the zero-based index of the frame (instrument) the channel belongs to.
		/// </summary>
		public int FrameIndex
		{
			get
			{
				return this.frameIndex;
			}
		}

		/// <summary>
		/// Gets the module slot of the channel; null for <see cref="Null"/>.
		/// </summary>
		public ModuleSlot Slot
		{
			get
			{
				return this.slot;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the channels of the module in the specified slot of the specified frame: one
		/// channel, whose number within the frame is the slot's position.
		/// </summary>
		/// <param name="frameIndex">The zero-based frame index.</param>
		/// <param name="slot">The slot in the first frame (<see cref="ModuleSlot.Slot1"/> or <see cref="ModuleSlot.Slot2"/>).</param>
		/// <returns>The channels of the slot.</returns>
		public static Channel[] FromSlot(int frameIndex, ModuleSlot slot)
		{
			if (slot == null)
			{
				throw new ArgumentNullException("slot");
			}
			return new Channel[] { new ChannelWithFrame(frameIndex, slot.Number % 100, ModuleSlot.InFrame(frameIndex, slot)) };
		}

		/// <summary>
		/// Compares this channel with another by <see cref="Number"/>, then by slot number.
		/// </summary>
		/// <param name="obj">A <see cref="Channel"/>.</param>
		/// <returns>Less than zero, zero or greater than zero as this channel sorts before, with or after the other one.</returns>
		/// <exception cref="ArgumentException"><paramref name="obj"/> is not a <see cref="Channel"/>.</exception>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			Channel other = obj as Channel;
			if (other == null)
			{
				throw new ArgumentException();
			}
			int compare = this.Number.CompareTo(other.Number);
			return compare != 0 ? compare : SlotNumberOf(this).CompareTo(SlotNumberOf(other));
		}

		/// <summary>
		/// Determines whether the specified object denotes the same channel.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns><see langword="true"/> if frame, channel and slot are the same.</returns>
		public override bool Equals(object obj)
		{
			Channel other = obj as Channel;
			return other != null
				&& other.frameIndex == this.frameIndex
				&& other.slotNumber == this.slotNumber
				&& object.Equals(other.slot, this.slot);
		}

		/// <summary>
		/// Returns a hash code consistent with <see cref="Equals"/>.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			return this.Number ^ (SlotNumberOf(this) << 16);
		}

		/// <summary>
		/// Returns the channel as text.
		/// </summary>
		/// <returns>E.g. "Ch1" or "Ch102".</returns>
		public override string ToString()
		{
			return "Ch" + this.Number.ToString(CultureInfo.InvariantCulture);
		}

		private static int SlotNumberOf(Channel channel)
		{
			return channel.slot == null ? 0 : channel.slot.Number;
		}
		#endregion
	}
}
