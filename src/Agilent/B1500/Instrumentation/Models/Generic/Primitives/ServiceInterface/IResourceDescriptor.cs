using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	/// <summary>
	/// Identifies a resource (a unit) of an instrument configuration: a descriptor whose name is
	/// the unit's name. Resource descriptors are compared with <see cref="object.Equals(object)"/>
	/// and used as keys.
	/// </summary>
	public interface IResourceDescriptor : IDescriptor
	{
	}
}
