using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	/// <summary>
	/// A read-only, ordered set of resource descriptors; it is also a descriptor set.
	/// </summary>
	public interface IResourceDescriptorSet : IDescriptorSet
	{
		/// <summary>
		/// Gets the resource descriptor at the specified position.
		/// </summary>
		/// <param name="index">The zero-based position.</param>
		new IResourceDescriptor this[int index] { get; }
	}
}
