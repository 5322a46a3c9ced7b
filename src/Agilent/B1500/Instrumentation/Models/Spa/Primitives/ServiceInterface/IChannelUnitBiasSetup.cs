using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Bias setup of one channel unit.
	/// </summary>
	public interface IChannelUnitBiasSetup
	{
		/// <summary>
		/// Gets the channel unit the bias is applied by.
		/// </summary>
		IChannelUnit ChannelUnit { get; }

		/// <summary>
		/// Gets the resource descriptor of the channel unit.
		/// </summary>
		IResourceDescriptor ResDscr { get; }
	}
}
