using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	//===========================
	// ChannelUnitMonitorSetupProviderSet
	//===========================
	public class ChannelUnitMonitorSetupProviderSet
	{
		/// <summary>
		/// First non-null result wins, so provider order sets priority. Returns null when no
		/// provider accepts the descriptor. Test is not called here.
		/// </summary>
		public ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor dscr)
		{
			ChannelUnitMonitorSetupProvider[] providers = GetProviders();
			foreach (ChannelUnitMonitorSetupProvider provider in providers)
			{
				ChannelUnitMonitorSetup setup = provider.Create(context, dscr);
				if (setup != null)
				{
					return setup;
				}
			}
			return null;
		}

		//----------------
		// GetProviders
		//----------------
		protected virtual ChannelUnitMonitorSetupProvider[] GetProviders()
		{
			// Subclasses override this to supply their own providers; the default array is static
			// and shared by every instance.
			return setupProviders;
		}
		// if you need to derive your own channel unit setup provider,
		// derive it from your own setup provider set in which GetProviders
		// method should be overriden to return your own channel unit setup
		// array.

		static readonly ChannelUnitMonitorSetupProvider[] setupProviders =
			new ChannelUnitMonitorSetupProvider[]
				{
					new SmuIvMonitorSetupProvider()
				};
	}
}
