using System;
using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// An ordered set of datum descriptors with distinct names; the descriptors keep the order in
	/// which they were added.
	/// </summary>
	public class DatumDescriptorSet : IDatumDescriptorSet, ICloneable
	{
		private readonly List<DatumDescriptor> items;

		/// <summary>
		/// Initializes a new, empty instance of the DatumDescriptorSet class.
		/// </summary>
		public DatumDescriptorSet()
		{
			this.items = new List<DatumDescriptor>();
		}

		/// <summary>
		/// Copy constructor; the descriptors themselves are shared (they are immutable).
		/// </summary>
		/// <param name="x">The original set.</param>
		protected DatumDescriptorSet(DatumDescriptorSet x)
		{
			this.items = new List<DatumDescriptor>(Verify.NotNull(x).items);
		}

		/// <summary>
		/// Gets the number of datum descriptors.
		/// </summary>
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets the datum descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the set.</exception>
		public DatumDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		/// <summary>
		/// Adds a datum descriptor at the end of the set.
		/// </summary>
		/// <param name="item">The datum descriptor to add.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
		/// <exception cref="ArgumentException">A datum of the same name is already in the set.</exception>
		public void Add(DatumDescriptor item)
		{
			Verify.NotNull(item);
			if (0 <= this.IndexOf(item))
			{
				throw new ArgumentException("A datum of the same name is already in the set: " + item.Name, "item");
			}
			this.items.Add(item);
		}

		/// <summary>
		/// Gets the position of the datum descriptor of the same name.
		/// </summary>
		/// <param name="item">A datum descriptor; only its name is compared.</param>
		/// <returns>The zero-based position; -1 if no datum of that name is in the set.</returns>
		public int IndexOf(DatumDescriptor item)
		{
			return this.items.IndexOf(item);
		}

		/// <summary>
		/// Creates a copy of the set holding the same descriptors.
		/// </summary>
		/// <returns>A new set.</returns>
		public DatumDescriptorSet Clone()
		{
			return new DatumDescriptorSet(this);
		}

		/// <summary>
		/// Creates a copy of the set holding the same descriptors.
		/// </summary>
		/// <returns>A new set.</returns>
		object ICloneable.Clone()
		{
			return this.Clone();
		}
	}
}
