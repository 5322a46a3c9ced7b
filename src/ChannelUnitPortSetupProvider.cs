/*
 * Abstract factory that pairs a descriptor test with creating a ChannelUnitPortSetup for a setup
 * context.
 */
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// @ingroup CompositionAggregateAbstractSubclassesB1197D600F9D61336A17FEB30B58E935
	/// </summary>
	public abstract class ChannelUnitPortSetupProvider
	{
		public abstract bool Test(IResourceDescriptor dscr);
		/// <summary>
		/// ChannelUnitPortSetupProviderSet takes a null return as a decline and moves on to the
		/// next provider.
		/// </summary>
		public abstract ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr);

		protected ChannelUnitPortSetupProvider() {}
	}
}
