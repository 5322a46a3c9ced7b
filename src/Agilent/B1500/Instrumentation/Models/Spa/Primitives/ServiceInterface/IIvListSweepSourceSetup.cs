namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Source setup of a list sweep.
	/// </summary>
	public interface IIvListSweepSourceSetup
	{
		/// <summary>
		/// Gets the primary sweep.
		/// </summary>
		IPrimaryIvListSweepSetup Primary { get; }

		/// <summary>
		/// Gets the secondary sweep.
		/// </summary>
		ISecondaryIvListSweepSetup Secondary { get; }
	}
}
