namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Secondary sweep of a list sweep.
	/// </summary>
	public interface ISecondaryIvListSweepSetup
	{
		/// <summary>
		/// Gets the effective sweep, voltage or current.
		/// </summary>
		ISmuSecondaryListSweepSetup Sweep { get; }

		/// <summary>
		/// Gets the current sweep.
		/// </summary>
		ISmuSecondaryIListSweepSetup ISweep { get; }

		/// <summary>
		/// Gets the voltage sweep.
		/// </summary>
		ISmuSecondaryVListSweepSetup VSweep { get; }
	}
}
