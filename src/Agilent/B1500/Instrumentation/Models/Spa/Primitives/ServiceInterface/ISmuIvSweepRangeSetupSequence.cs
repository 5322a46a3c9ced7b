namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of SMU sweep range setups.
	/// </summary>
	public interface ISmuIvSweepRangeSetupSequence
	{
		/// <summary>
		/// Gets the sweep range setup at the specified index.
		/// </summary>
		ISmuIvSweepRangeSetup this[int index] { get; }
	}
}
