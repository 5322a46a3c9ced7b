namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a current measurement ranging of an SMU;
	/// it is one of the descriptors of an <see cref="ISmuImRangingSet"/>.
	/// </summary>
	public interface ISmuImRanging : Agilent.B1500.DataModels.IDescriptor
	{
	}
}
