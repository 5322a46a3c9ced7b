namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Collection of channel units.
	/// </summary>
	public interface IChannelUnitCollection
	{
		/// <summary>
		/// Gets the channel unit at the specified index.
		/// </summary>
		IChannelUnit this[int index] { get; }
	}
}
