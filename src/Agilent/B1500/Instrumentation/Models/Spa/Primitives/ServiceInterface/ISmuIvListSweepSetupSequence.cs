namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Sequence of SMU list sweep setups.
	/// </summary>
	public interface ISmuIvListSweepSetupSequence
	{
	}
}
