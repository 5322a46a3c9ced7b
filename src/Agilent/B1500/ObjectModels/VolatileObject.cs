using System;

namespace Agilent.B1500.ObjectModels
{
	/// <summary>
	/// Base of the model objects whose state is changed freely by their users: such an object is
	/// copied, not shared, whenever it is handed on. The copy made here is a memberwise one;
	/// subclasses that hold mutable parts override <see cref="Clone"/> to copy them too.
	/// </summary>
	public abstract class VolatileObject : ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the VolatileObject class.
		/// </summary>
		protected VolatileObject()
		{
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>A memberwise copy of this object.</returns>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
