using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Monitor (measurement) setup of one channel unit.
	/// </summary>
	public interface IChannelUnitMonitorSetup
	{
		/// <summary>
		/// Gets the channel unit that measures.
		/// </summary>
		IChannelUnit ChannelUnit { get; }

		/// <summary>
		/// Gets the resource descriptor of the channel unit.
		/// </summary>
		IResourceDescriptor ResDscr { get; }

		/// <summary>
		/// Gets a value indicating whether the channel unit measures.
		/// </summary>
		bool Enabled { get; }
	}
}
