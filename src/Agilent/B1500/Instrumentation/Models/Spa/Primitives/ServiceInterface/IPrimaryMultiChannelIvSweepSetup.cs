namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Primary sweep of a multi-channel staircase sweep.
	/// </summary>
	public interface IPrimaryMultiChannelIvSweepSetup
	{
		/// <summary>
		/// Gets the sweep range setups of the swept SMUs.
		/// </summary>
		ISmuIvSweepRangeSetupSequence Sequence { get; }
	}
}
