namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface
{
	/// <summary>
	/// Represents a type of analog-to-digital converter a measurement uses;
	/// it is one of the descriptors of an <see cref="IAdcTypeSet"/>.
	/// </summary>
	public interface IAdcType : Agilent.B1500.DataModels.IDescriptor
	{
	}
}
