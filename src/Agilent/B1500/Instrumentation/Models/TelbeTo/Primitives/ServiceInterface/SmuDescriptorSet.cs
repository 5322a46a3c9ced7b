using System;
using System.Collections.Generic;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// An ordered set of SMU descriptors, kept in the order they were added.
	/// </summary>
	public class SmuDescriptorSet : ISmuDescriptorSet, ICloneable
	{
		/// <summary>
		/// The descriptors in order.
		/// </summary>
		private readonly List<SmuDescriptor> items;

		/// <summary>
		/// Initializes an empty set.
		/// </summary>
		public SmuDescriptorSet()
		{
			this.items = new List<SmuDescriptor>();
		}

		/// <summary>
		/// Initializes a set holding the descriptors of another one.
		/// </summary>
		/// <param name="x">The set to copy.</param>
		protected SmuDescriptorSet(SmuDescriptorSet x)
		{
			this.items = new List<SmuDescriptor>(x.items);
		}

		/// <summary>
		/// Gets the number of descriptors.
		/// </summary>
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets the descriptor at the given position.
		/// </summary>
		/// <param name="index">Zero-based position.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the set.</exception>
		public SmuDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		/// <summary>
		/// Gets the descriptor at the given position, as its service view.
		/// </summary>
		/// <param name="index">Zero-based position.</param>
		ISmuDescriptor ISmuDescriptorSet.this[int index]
		{
			get { return this.items[index]; }
		}

		/// <summary>
		/// Appends a descriptor.
		/// </summary>
		/// <param name="descriptor">The descriptor to append.</param>
		/// <exception cref="ArgumentNullException"><paramref name="descriptor"/> is null.</exception>
		public void Add(SmuDescriptor descriptor)
		{
			if (descriptor == null)
			{
				throw new ArgumentNullException("descriptor");
			}
			this.items.Add(descriptor);
		}

		/// <summary>
		/// Returns the descriptors in order, in a new array.
		/// </summary>
		/// <returns>An array of the descriptors.</returns>
		public SmuDescriptor[] ToArray()
		{
			return this.items.ToArray();
		}

		/// <summary>
		/// Returns a copy of this set; the copy shares the (unchangeable) descriptors.
		/// </summary>
		/// <returns>A new set with the same descriptors in the same order.</returns>
		public object Clone()
		{
			return new SmuDescriptorSet(this);
		}
	}
}
