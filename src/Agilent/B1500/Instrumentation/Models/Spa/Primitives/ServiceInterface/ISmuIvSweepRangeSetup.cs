namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage or current staircase sweep range setup of an SMU.
	/// </summary>
	public interface ISmuIvSweepRangeSetup
	{
		/// <summary>
		/// Gets the effective sweep, voltage or current.
		/// </summary>
		ISmuSweepRangeSetup Sweep { get; }

		/// <summary>
		/// Gets the current sweep.
		/// </summary>
		ISmuISweepRangeSetup ISweep { get; }

		/// <summary>
		/// Gets the voltage sweep.
		/// </summary>
		ISmuVSweepRangeSetup VSweep { get; }
	}
}
