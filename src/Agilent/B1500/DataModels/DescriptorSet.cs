using System;
using System.Collections;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// An ordered set of descriptors: the descriptors keep the order in which they were added,
	/// and a descriptor is held at most once.
	/// </summary>
	public class DescriptorSet : IDescriptorSet
	{
		private readonly ArrayList items;

		/// <summary>
		/// Initializes a new, empty instance of the DescriptorSet class.
		/// </summary>
		public DescriptorSet()
		{
			this.items = new ArrayList();
		}

		/// <summary>
		/// Copy constructor; the descriptors themselves are shared.
		/// </summary>
		/// <param name="x">The original set.</param>
		protected DescriptorSet(DescriptorSet x)
		{
			this.items = (ArrayList)Verify.NotNull(x).items.Clone();
		}

		/// <summary>
		/// Gets the number of descriptors in the set.
		/// </summary>
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets the descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the set.</exception>
		public IDescriptor this[int index]
		{
			get { return (IDescriptor)this.items[index]; }
		}

		/// <summary>
		/// Adds a descriptor at the end of the set.
		/// </summary>
		/// <param name="item">The descriptor to add.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="item"/> is already in the set.</exception>
		public void Add(IDescriptor item)
		{
			Verify.NotNull(item);
			if (this.items.Contains(item))
			{
				throw new ArgumentException("The descriptor is already in the set: " + item.Name, "item");
			}
			this.items.Add(item);
		}

		/// <summary>
		/// Determines whether the set contains a descriptor.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns><c>true</c> if the set contains <paramref name="item"/>; otherwise, <c>false</c>.</returns>
		public bool Contains(IDescriptor item)
		{
			return this.items.Contains(item);
		}

		/// <summary>
		/// Gets the position of a descriptor in the set.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns>The zero-based position of <paramref name="item"/>; -1 if it is not in the set.</returns>
		public int IndexOf(IDescriptor item)
		{
			return this.items.IndexOf(item);
		}

		/// <summary>
		/// Copies the descriptors of the set, in order, to a new array.
		/// </summary>
		/// <returns>A new array holding the descriptors.</returns>
		public IDescriptor[] ToArray()
		{
			return (IDescriptor[])this.items.ToArray(typeof(IDescriptor));
		}

		/// <summary>
		/// Creates a copy of the set holding the same descriptors.
		/// </summary>
		/// <returns>A new set.</returns>
		public virtual object Clone()
		{
			return new DescriptorSet(this);
		}
	}
}
