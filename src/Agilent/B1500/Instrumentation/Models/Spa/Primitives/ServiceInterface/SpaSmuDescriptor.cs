using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Base of the SMU descriptors: a resource descriptor that also names the data an SMU
	/// produces, its voltage and its current.
	/// </summary>
	public abstract class SpaSmuDescriptor : ResourceDescriptor, ISmuDescriptor
	{
		/// <summary>
		/// Initializes the base part of a descriptor.
		/// </summary>
		protected SpaSmuDescriptor()
		{
		}

		/// <summary>
		/// Gets the datum name of the SMU's voltage (e.g. "V1").
		/// </summary>
		public abstract string VName { get; }

		/// <summary>
		/// Gets the datum name of the SMU's current (e.g. "I1").
		/// </summary>
		public abstract string IName { get; }

		/// <summary>
		/// Gets the qualifier that tells the kind of the SMU.
		/// </summary>
		ISmuQualifier ISmuDescriptor.Qualifier
		{
			get { return this.GetSmuQualifier(); }
		}

		/// <summary>
		/// Returns the qualifier that tells the kind of the SMU.
		/// </summary>
		/// <returns>The SMU's qualifier.</returns>
		protected abstract ISmuQualifier GetSmuQualifier();
	}
}
