namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Primary sweep of a list sweep.
	/// </summary>
	public interface IPrimaryIvListSweepSetup
	{
		/// <summary>
		/// Gets the list sweep setups of the swept SMUs.
		/// </summary>
		ISmuIvListSweepSetupSequence Sequence { get; }
	}
}
