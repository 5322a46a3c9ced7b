/*
 * Builds a ChannelUnitPortSetup by asking each provider from GetProviders in array order and
 * returning the first non-null result. Subclasses override GetProviders to supply another list.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	//===========================
	// ChannelUnitPortSetupProviderSet
	//===========================
	public class ChannelUnitPortSetupProviderSet
	{
		/// <summary>
		/// Static, so every instance shares this one-provider array.
		/// </summary>
		static readonly ChannelUnitPortSetupProvider[] setupProviders =
			new ChannelUnitPortSetupProvider[]
				{
					new SmuPortSetupProvider()
				};

		public ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor dscr)
		{
			ChannelUnitPortSetupProvider[] providers = GetProviders();
			foreach (ChannelUnitPortSetupProvider provider in providers)
			{
				// Test is not consulted; Create alone decides whether this provider handles the
				// descriptor.
				ChannelUnitPortSetup setup = provider.Create(context, dscr);
				if (setup != null)
				{
					return setup;
				}
			}
			// Reached when every provider declines or the list is empty.
			return null;
		}

		//-------------
		// GetProviders
		//-------------
		protected virtual ChannelUnitPortSetupProvider[] GetProviders()
		{
			return setupProviders;
		}
	}
}
