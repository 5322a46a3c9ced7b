using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Output port setup of one channel unit.
	/// </summary>
	public interface IChannelUnitPortSetup
	{
		/// <summary>
		/// Gets the resource descriptor of the channel unit.
		/// </summary>
		IResourceDescriptor ResDscr { get; }
	}
}
