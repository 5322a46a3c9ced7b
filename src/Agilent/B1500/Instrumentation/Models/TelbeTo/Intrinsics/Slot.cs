using ISlot = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ISlot;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// A place of the control unit where a module sits. Its number packs the frame and the position
	/// in base 100: 1 and 2 are the positions of the first frame, 203 is position 3 of frame 2.
	/// Two slots are equal when they are of the same kind and have the same number.
	/// </summary>
	public abstract class Slot : ISlot
	{
		private readonly int number;

		/// <summary>
		/// Initializes a new instance of the <see cref="Slot"/> class.
		/// </summary>
		/// <param name="number">The slot number, frame index * 100 + position.</param>
		protected Slot(int number)
		{
			this.number = number;
		}

		/// <summary>
		/// Gets the slot number, frame index * 100 + position.
		/// </summary>
		public int Number
		{
			get
			{
				return this.number;
			}
		}

		/// <summary>
		/// Determines whether the specified object is a slot of the same kind and number.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns><see langword="true"/> if both denote the same slot.</returns>
		public override bool Equals(object obj)
		{
			Slot other = obj as Slot;
			return other != null && other.GetType() == this.GetType() && other.number == this.number;
		}

		/// <summary>
		/// Returns a hash code derived from the slot number.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			return this.number;
		}

		/// <summary>
		/// Returns the slot number as text.
		/// </summary>
		/// <returns>E.g. "Slot1" or "Slot101".</returns>
		public override string ToString()
		{
			return "Slot" + this.number.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
