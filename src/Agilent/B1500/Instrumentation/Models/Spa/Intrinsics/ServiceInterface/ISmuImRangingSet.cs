namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents the set of the current measurement rangings an SMU offers.
	/// </summary>
	public interface ISmuImRangingSet : Agilent.B1500.DataModels.IDescriptorSet
	{
	}
}
