using System;
using System.Collections.Generic;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// An ordered, read-only set whose members are reachable by position and enumerable in order.
	/// </summary>
	/// <typeparam name="T">The type of the members.</typeparam>
	public interface ISet<T> : IEnumerable<T>
	{
		/// <summary>
		/// Gets the member at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		T this[int index] { get; }

		/// <summary>
		/// Determines whether the set contains a value.
		/// </summary>
		/// <param name="item">The value to look for.</param>
		/// <returns><c>true</c> if <paramref name="item"/> is a member; otherwise, <c>false</c>.</returns>
		bool Contains(T item);
	}
}
