using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Argument checks of the data models.
	/// </summary>
	public static class Verify
	{
		/// <summary>
		/// Checks that a reference is not null.
		/// </summary>
		/// <typeparam name="T">The type of the reference.</typeparam>
		/// <param name="x">The reference to check.</param>
		/// <returns><paramref name="x"/> itself.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="x"/> is null.</exception>
		public static T NotNull<T>(T x)
		{
			if (x == null)
			{
				throw new ArgumentNullException();
			}
			return x;
		}
	}
}
