using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Represents an ordered, read-only set of descriptors.
	/// </summary>
	public interface IDescriptorSet : ICloneable
	{
		/// <summary>
		/// Gets the number of descriptors in the set.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		IDescriptor this[int index] { get; }

		/// <summary>
		/// Determines whether the set contains a descriptor.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns><c>true</c> if the set contains <paramref name="item"/>; otherwise, <c>false</c>.</returns>
		bool Contains(IDescriptor item);

		/// <summary>
		/// Gets the position of a descriptor in the set.
		/// </summary>
		/// <param name="item">The descriptor to look for.</param>
		/// <returns>The zero-based position of <paramref name="item"/>; -1 if it is not in the set.</returns>
		int IndexOf(IDescriptor item);

		/// <summary>
		/// Copies the descriptors of the set, in order, to a new array.
		/// </summary>
		/// <returns>A new array holding the descriptors.</returns>
		IDescriptor[] ToArray();
	}
}
