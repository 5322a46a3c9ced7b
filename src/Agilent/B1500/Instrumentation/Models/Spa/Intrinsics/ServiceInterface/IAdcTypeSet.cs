namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a set of analog-to-digital converter types.
	/// </summary>
	public interface IAdcTypeSet : Agilent.B1500.DataModels.IDescriptorSet
	{
	}
}
