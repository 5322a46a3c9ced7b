namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a voltage measurement ranging of an SMU;
	/// it is one of the descriptors of an <see cref="ISmuVmRangingSet"/>.
	/// </summary>
	public interface ISmuVmRanging : Agilent.B1500.DataModels.IDescriptor
	{
	}
}
