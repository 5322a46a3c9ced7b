using System;

namespace Agilent.B1500.DataModels
{
	/// <summary>
	/// Represents a named option (a descriptor), e.g. one of the modes a setup parameter can take.
	/// </summary>
	public interface IDescriptor : ICloneable, IComparable
	{
		/// <summary>
		/// Gets the name of the descriptor.
		/// </summary>
		string Name { get; }
	}
}
