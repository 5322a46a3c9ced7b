using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Identifies one SMU (source/measure unit) among the resources of a configuration.
	/// </summary>
	public interface ISmuDescriptor : IResourceDescriptor
	{
		/// <summary>
		/// Gets the qualifier that tells the kind of the SMU.
		/// </summary>
		ISmuQualifier Qualifier { get; }
	}
}
