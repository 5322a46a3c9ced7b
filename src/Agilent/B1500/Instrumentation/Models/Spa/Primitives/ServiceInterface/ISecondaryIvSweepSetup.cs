namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary sweep of a staircase sweep.
	/// </summary>
	public interface ISecondaryIvSweepSetup
	{
		/// <summary>
		/// Gets the effective sweep, voltage or current.
		/// </summary>
		ISmuSecondarySweepSetup Sweep { get; }

		/// <summary>
		/// Gets the current sweep.
		/// </summary>
		ISmuSecondaryISweepSetup ISweep { get; }

		/// <summary>
		/// Gets the voltage sweep.
		/// </summary>
		ISmuSecondaryVSweepSetup VSweep { get; }
	}
}
