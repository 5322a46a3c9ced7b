namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Source setup of a multi-channel staircase sweep.
	/// </summary>
	public interface IMultiChannelIvSweepSourceSetup
	{
		/// <summary>
		/// Gets the primary sweep.
		/// </summary>
		IPrimaryMultiChannelIvSweepSetup Primary { get; }

		/// <summary>
		/// Gets the secondary sweep.
		/// </summary>
		ISecondaryIvSweepSetup Secondary { get; }
	}
}
