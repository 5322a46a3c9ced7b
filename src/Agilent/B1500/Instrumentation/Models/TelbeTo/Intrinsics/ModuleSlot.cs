using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// A module slot of the control unit. <see cref="Slot1"/> and <see cref="Slot2"/> are the two
	/// positions of the first frame (channel 1 and 2 of the instrument); the same positions of the
	/// other frames and the slots given to null units are created on demand and kept until
	/// <see cref="Clear"/>, so one number always yields the same instance in between.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class ModuleSlot : Slot
	{
		/// <summary>
		/// The number of frames the control unit can hold.
		/// </summary>
		private const int MaxFrames = 4;

		/// <summary>
		/// The number of module positions of one frame.
		/// </summary>
		private const int PositionsPerFrame = 2;

		/// <summary>
		/// The number of the first slot given to null units; positions 11 and above of the first
		/// frame hold no real module.
		/// </summary>
		private const int FirstNullNumber = 11;

		/// <summary>
		/// Position 1 of the first frame.
		/// </summary>
		public static readonly ModuleSlot Slot1 = new ModuleSlot(1);

		/// <summary>
		/// Position 2 of the first frame.
		/// </summary>
		public static readonly ModuleSlot Slot2 = new ModuleSlot(2);

		/// <summary>
		/// Slots created on demand, by number.
		/// </summary>
		private static readonly Hashtable created = new Hashtable();

		private ModuleSlot(int number)
			: base(number)
		{
		}

		/// <summary>
		/// Forgets the slots created on demand (the positions of the other frames and the null
		/// slots); later requests create new instances. <see cref="Slot1"/> and <see cref="Slot2"/>
		/// stay.
		/// </summary>
		public static void Clear()
		{
			lock (created.SyncRoot)
			{
				created.Clear();
			}
		}

		/// <summary>
		/// Enumerates the slots given to null units, one for every module position the control unit
		/// can hold.
		/// </summary>
		/// <returns>The null slots, numbered from 11 upwards.</returns>
		public static ModuleSlot[] NullEnumerate()
		{
			ModuleSlot[] slots = new ModuleSlot[MaxFrames * PositionsPerFrame];
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i] = Find(FirstNullNumber + i);
			}
			return slots;
		}

		/// <summary>
		/// Gets the slot at the position of the specified first-frame slot in the specified frame.
		/// </summary>
		/// <param name="frameIndex">The zero-based frame index.</param>
		/// <param name="slot">A slot of the first frame.</param>
		/// <returns>The slot numbered frameIndex * 100 + position.</returns>
		internal static ModuleSlot InFrame(int frameIndex, ModuleSlot slot)
		{
			int number = frameIndex * 100 + slot.Number % 100;
			return number == slot.Number ? slot : Find(number);
		}

		private static ModuleSlot Find(int number)
		{
			if (number == Slot1.Number)
			{
				return Slot1;
			}
			if (number == Slot2.Number)
			{
				return Slot2;
			}
			lock (created.SyncRoot)
			{
				ModuleSlot slot = (ModuleSlot)created[number];
				if (slot == null)
				{
					created[number] = slot = new ModuleSlot(number);
				}
				return slot;
			}
		}
	}
}
