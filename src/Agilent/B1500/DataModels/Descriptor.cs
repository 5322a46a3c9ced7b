using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// A named option. Each instance stands for one option; the instances are shared and compared
	/// by reference, and are ordered by their names.
	/// </summary>
	public class Descriptor : IDescriptor
	{
		private readonly string name;

		/// <summary>
		/// Initializes a new instance of the Descriptor class.
		/// </summary>
		/// <param name="name">The name of the descriptor.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
		public Descriptor(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}

		/// <summary>
		/// Gets the name of the descriptor.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Returns this instance: a descriptor is immutable and stands for its option, so it is
		/// shared rather than copied.
		/// </summary>
		/// <returns>This instance.</returns>
		public object Clone()
		{
			return this;
		}

		/// <summary>
		/// Compares the names of this and another descriptor (ordinal).
		/// </summary>
		/// <param name="obj">A descriptor, or null.</param>
		/// <returns>The ordinal comparison of the names; positive when <paramref name="obj"/> is null.</returns>
		/// <exception cref="ArgumentException"><paramref name="obj"/> is not a descriptor.</exception>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			IDescriptor other = obj as IDescriptor;
			if (other == null)
			{
				throw new ArgumentException();
			}
			return string.CompareOrdinal(this.name, other.Name);
		}

		/// <summary>
		/// Returns the name of the descriptor.
		/// </summary>
		/// <returns>The name.</returns>
		public override string ToString()
		{
			return this.name;
		}
	}
}
