using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A read-only, ordered set of datum descriptors with distinct names.
	/// </summary>
	public interface IDatumDescriptorSet
	{
		/// <summary>
		/// Gets the number of datum descriptors.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the datum descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		DatumDescriptor this[int index] { get; }

		/// <summary>
		/// Gets the position of the datum descriptor of the same name.
		/// </summary>
		/// <param name="item">A datum descriptor; only its name is compared.</param>
		/// <returns>The zero-based position; -1 if no datum of that name is in the set.</returns>
		int IndexOf(DatumDescriptor item);
	}
}
