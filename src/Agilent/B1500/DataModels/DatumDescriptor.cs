using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Describes a datum (a named data series such as "V1" or "I1"): its name, description, unit
	/// and range. Datum descriptors are identified by name: two of the same name are equal.
	/// </summary>
	public class DatumDescriptor
	{
		private readonly string name;
		private readonly string description;
		private readonly PhysicalUnit unit;
		private readonly IQualifiedDoubleRange range;

		/// <summary>
		/// Initializes a new instance with an empty name and no unit.
		/// </summary>
		public DatumDescriptor()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance with a name only, e.g. to look a datum up by name.
		/// </summary>
		/// <param name="name">The name of the datum.</param>
		public DatumDescriptor(string name)
			: this(name, null, PhysicalUnit.None, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the DatumDescriptor class.
		/// </summary>
		/// <param name="name">The name of the datum.</param>
		/// <param name="description">A description, or null.</param>
		/// <param name="unit">The physical unit.</param>
		/// <param name="range">The range of the values, or null when unknown.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
		public DatumDescriptor(string name, string description, PhysicalUnit unit, IQualifiedDoubleRange range)
		{
			this.name = Verify.NotNull(name);
			this.description = description;
			this.unit = unit;
			this.range = range;
		}

		/// <summary>
		/// Gets the name of the datum.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets the description of the datum, or null.
		/// </summary>
		public string Description
		{
			get { return this.description; }
		}

		/// <summary>
		/// Gets the physical unit of the datum.
		/// </summary>
		public PhysicalUnit Unit
		{
			get { return this.unit; }
		}

		/// <summary>
		/// Gets the range of the values, or null when unknown.
		/// </summary>
		public IQualifiedDoubleRange Range
		{
			get { return this.range; }
		}

		/// <summary>
		/// Determines whether another object is a datum descriptor of the same name (ordinal).
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns><c>true</c> if <paramref name="obj"/> describes a datum of the same name.</returns>
		public override bool Equals(object obj)
		{
			DatumDescriptor other = obj as DatumDescriptor;
			return (other != null) && string.Equals(this.name, other.name, StringComparison.Ordinal);
		}

		/// <summary>
		/// Returns the hash code of the name.
		/// </summary>
		/// <returns>A hash code.</returns>
		public override int GetHashCode()
		{
			return this.name.GetHashCode();
		}

		/// <summary>
		/// Returns the name of the datum.
		/// </summary>
		/// <returns>The name.</returns>
		public override string ToString()
		{
			return this.name;
		}
	}
}
