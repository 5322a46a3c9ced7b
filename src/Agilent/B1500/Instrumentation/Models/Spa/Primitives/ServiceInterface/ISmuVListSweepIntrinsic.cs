namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Intrinsic parameters of an SMU voltage list sweep.
	/// </summary>
	public interface ISmuVListSweepIntrinsic
	{
	}
}
