namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Reads the data the channels measured, or generates it in their place.
	/// </summary>
	public interface IChannelDataReader
	{
	}
}
