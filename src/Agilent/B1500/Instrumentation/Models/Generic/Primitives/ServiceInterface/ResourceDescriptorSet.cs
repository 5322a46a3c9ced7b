using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	/// <summary>
	/// An ordered set of resource descriptors: the descriptors keep the order in which they were
	/// added, and equal descriptors are held once. It is also a descriptor set.
	/// </summary>
	public class ResourceDescriptorSet : IResourceDescriptorSet, ICloneable
	{
		private readonly List<ResourceDescriptor> items;

		/// <summary>
		/// Initializes a new, empty instance of the ResourceDescriptorSet class.
		/// </summary>
		public ResourceDescriptorSet()
		{
			this.items = new List<ResourceDescriptor>();
		}

		/// <summary>
		/// Initializes a new instance holding the specified descriptors, in order.
		/// </summary>
		/// <param name="items">The descriptors.</param>
		/// <exception cref="ArgumentNullException"><paramref name="items"/> or one of its elements is null.</exception>
		/// <exception cref="ArgumentException">Two of the descriptors are equal.</exception>
		public ResourceDescriptorSet(ResourceDescriptor[] items)
			: this()
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			foreach (ResourceDescriptor each in items)
			{
				this.Add(each);
			}
		}

		/// <summary>
		/// Copy constructor; the descriptors themselves are shared.
		/// </summary>
		/// <param name="x">The original set.</param>
		protected ResourceDescriptorSet(ResourceDescriptorSet x)
		{
			this.items = new List<ResourceDescriptor>(x.items);
		}

		/// <summary>
		/// Gets the number of descriptors.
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
		public ResourceDescriptor this[int index]
		{
			get { return this.items[index]; }
		}

		/// <summary>
		/// Gets the descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		IResourceDescriptor IResourceDescriptorSet.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// Gets the descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		IDescriptor IDescriptorSet.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// Adds a descriptor at the end of the set.
		/// </summary>
		/// <param name="item">The descriptor to add.</param>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is null.</exception>
		/// <exception cref="ArgumentException">An equal descriptor is already in the set.</exception>
		public void Add(ResourceDescriptor item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (this.items.Contains(item))
			{
				throw new ArgumentException("The resource is already in the set: " + item, "item");
			}
			this.items.Add(item);
		}

		/// <summary>
		/// Determines whether the set contains a descriptor equal to the specified one.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns><c>true</c> if an equal descriptor is in the set; otherwise, <c>false</c>.</returns>
		public bool Contains(IDescriptor item)
		{
			return 0 <= this.IndexOf(item);
		}

		/// <summary>
		/// Gets the position of the descriptor equal to the specified one.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns>The zero-based position; -1 if no equal descriptor is in the set.</returns>
		public int IndexOf(IDescriptor item)
		{
			ResourceDescriptor resource = item as ResourceDescriptor;
			return (resource == null) ? -1 : this.items.IndexOf(resource);
		}

		/// <summary>
		/// Copies the descriptors of the set, in order, to a new array.
		/// </summary>
		/// <returns>A new array holding the descriptors.</returns>
		IDescriptor[] IDescriptorSet.ToArray()
		{
			return this.items.ToArray();
		}

		/// <summary>
		/// Creates a copy of the set holding the same descriptors.
		/// </summary>
		/// <returns>A new ResourceDescriptorSet.</returns>
		public virtual object Clone()
		{
			return new ResourceDescriptorSet(this);
		}
	}
}
