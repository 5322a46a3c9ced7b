using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Base of the qualifiers that tell the kind of an SMU of this instrument family; the name is
	/// the kind's name, used in messages and in saved descriptors.
	/// </summary>
	public abstract class SmuQualifier : ResourceQualifier, ISmuQualifier
	{
		/// <summary>
		/// Initializes the qualifier with the kind's name.
		/// </summary>
		/// <param name="name">Name of the SMU kind.</param>
		protected SmuQualifier(string name)
			: base(name)
		{
		}
	}
}
