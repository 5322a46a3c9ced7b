namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents the set of the voltage measurement rangings an SMU offers.
	/// </summary>
	public interface ISmuVmRangingSet : Agilent.B1500.DataModels.IDescriptorSet
	{
	}
}
