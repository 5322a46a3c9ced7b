namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// An ordered, read-only view of the SMU descriptors of a configuration.
	/// </summary>
	public interface ISmuDescriptorSet
	{
		/// <summary>
		/// Gets the number of descriptors.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the descriptor at the given position.
		/// </summary>
		/// <param name="index">Zero-based position.</param>
		ISmuDescriptor this[int index] { get; }
	}
}
