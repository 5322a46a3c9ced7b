using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// An ordered set: members keep the order in which they were added, and each value is held once.
	/// </summary>
	/// <typeparam name="T">The type of the members.</typeparam>
	public class Set<T> : ISet<T>
	{
		private readonly List<T> items;

		/// <summary>
		/// Initializes a new instance of the Set class with initial members.
		/// </summary>
		/// <param name="items">The initial members, in order; repeated values are kept once.</param>
		/// <exception cref="ArgumentNullException"><paramref name="items"/> is null.</exception>
		public Set(T[] items)
		{
			Verify.NotNull(items);
			this.items = new List<T>(items.Length);
			foreach (T each in items)
			{
				this.Add(each);
			}
		}

		/// <summary>
		/// Gets the member at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the set.</exception>
		public T this[int index]
		{
			get { return this.items[index]; }
		}

		/// <summary>
		/// Adds a value at the end of the set unless it is already a member.
		/// </summary>
		/// <param name="item">The value to add.</param>
		/// <returns><c>true</c> if the value was added; <c>false</c> if it was already a member.</returns>
		public bool Add(T item)
		{
			if (this.items.Contains(item))
			{
				return false;
			}
			this.items.Add(item);
			return true;
		}

		/// <summary>
		/// Determines whether the set contains a value.
		/// </summary>
		/// <param name="item">The value to look for.</param>
		/// <returns><c>true</c> if <paramref name="item"/> is a member; otherwise, <c>false</c>.</returns>
		public bool Contains(T item)
		{
			return this.items.Contains(item);
		}

		/// <summary>
		/// Returns an enumerator over the members, in order.
		/// </summary>
		/// <returns>An enumerator.</returns>
		public IEnumerator<T> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator over the members, in order.
		/// </summary>
		/// <returns>An enumerator.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
