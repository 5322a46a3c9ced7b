using System;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	/// <summary>
	/// Base of the qualifiers that tell the kind of a resource; a qualifier is known by its name.
	/// </summary>
	public abstract class ResourceQualifier
	{
		private readonly string name;

		/// <summary>
		/// Initializes a new instance with the kind's name.
		/// </summary>
		/// <param name="name">The name of the kind.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
		protected ResourceQualifier(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}

		/// <summary>
		/// Gets the name of the kind.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Returns the name of the kind.
		/// </summary>
		/// <returns>The name.</returns>
		public override string ToString()
		{
			return this.name;
		}
	}
}
