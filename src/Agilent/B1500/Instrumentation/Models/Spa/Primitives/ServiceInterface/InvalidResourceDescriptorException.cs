using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a setup is given a resource descriptor that the configuration does not map to a
	/// unit.
	/// </summary>
	public class InvalidResourceDescriptorException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="descriptor">The descriptor refused.</param>
		public InvalidResourceDescriptorException(IResourceDescriptor descriptor)
			: base("The resource " + (descriptor == null ? "(null)" : descriptor.ToString()) +
				" is not a unit of the configuration.")
		{
		}
	}
}
