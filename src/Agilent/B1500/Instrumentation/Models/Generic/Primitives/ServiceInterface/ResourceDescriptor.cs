using System;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	/// <summary>
	/// Base of the resource descriptors. A subclass gives the name of its resource by overriding
	/// <see cref="object.ToString"/>, and its identity by overriding
	/// <see cref="object.Equals(object)"/> and <see cref="object.GetHashCode"/>.
	/// </summary>
	public abstract class ResourceDescriptor : IResourceDescriptor, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the ResourceDescriptor class.
		/// </summary>
		protected ResourceDescriptor()
		{
		}

		/// <summary>
		/// Gets the name of the resource, i.e. <see cref="object.ToString"/>.
		/// </summary>
		public string Name
		{
			get { return this.ToString(); }
		}

		/// <summary>
		/// Creates a memberwise copy of this descriptor, which equals it. A subclass may offer a
		/// typed public Clone of its own.
		/// </summary>
		/// <returns>A descriptor equal to this one.</returns>
		object ICloneable.Clone()
		{
			return this.MemberwiseClone();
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
			Agilent.B1500.DataModels.IDescriptor other = obj as Agilent.B1500.DataModels.IDescriptor;
			if (other == null)
			{
				throw new ArgumentException();
			}
			return string.CompareOrdinal(this.Name, other.Name);
		}
	}
}
