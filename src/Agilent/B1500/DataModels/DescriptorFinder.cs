using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Finds descriptors in a set by their names.
	/// </summary>
	public static class DescriptorFinder
	{
		/// <summary>
		/// Finds the first descriptor of a set whose name equals the specified one (ordinal,
		/// case-sensitive).
		/// </summary>
		/// <param name="name">The name to look for.</param>
		/// <param name="set">The set to search.</param>
		/// <returns>The descriptor found; <c>null</c> if none has that name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="set"/> is null.</exception>
		public static IDescriptor Find(string name, IDescriptorSet set)
		{
			Verify.NotNull(set);
			for (int i = 0; i < set.Count; i++)
			{
				IDescriptor each = set[i];
				if (each != null && string.Equals(each.Name, name, StringComparison.Ordinal))
				{
					return each;
				}
			}
			return null;
		}
	}
}
