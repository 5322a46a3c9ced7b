namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Source setup of a staircase sweep.
	/// </summary>
	public interface IIvSweepSourceSetup
	{
		/// <summary>
		/// Gets the primary sweep.
		/// </summary>
		IPrimaryIvSweepSetup Primary { get; }

		/// <summary>
		/// Gets the secondary sweep.
		/// </summary>
		ISecondaryIvSweepSetup Secondary { get; }
	}
}
