/*
 * Maps a resource descriptor to a concrete channel bias setup by asking a list of providers in
 * turn.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using GenericService = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Provider
    //
    // ＣＨＡＮＮＥＬユニットバイアス設定プロバイダ
    //
    public abstract class ChannelUnitBiasSetupProvider
    {
        protected ChannelUnitBiasSetupProvider()
        {
        }

        public abstract bool Test(GenericService.ResourceDescriptor dscr);

        public abstract ChannelUnitBiasSetup Create(
            ISetupContext context,
            GenericService.IResourceDescriptor dscr);
    }
    #endregion

    #region Provider Set
    public class ChannelUnitBiasSetupProviderSet
    {
        public ChannelUnitBiasSetup Create(
            ISetupContext context,
            GenericService.IResourceDescriptor dscr)
        {
            // Providers are tried in array order and the first non-null result wins. A null result
            // means no provider accepted the descriptor.
            ChannelUnitBiasSetupProvider[] providers = this.GetProviders();
            foreach (var provider in providers)
            {
                ChannelUnitBiasSetup setup = provider.Create(context, dscr);
                if (setup != null) return setup;
            }

            return null;
        }

        /// <summary>
        /// Subclasses can override this to supply a different provider list; the default is the
        /// shared static array.
        /// </summary>
        protected virtual ChannelUnitBiasSetupProvider[] GetProviders()
        {
            return setupProviders;
        }

        /// <summary>
        /// Shared by every set that does not override GetProviders, and it holds only
        /// SmuIvBiasSetupProvider.
        /// </summary>
        static readonly ChannelUnitBiasSetupProvider[] setupProviders =
            new ChannelUnitBiasSetupProvider[] {
                new SmuIvBiasSetupProvider()
            };
    }
    #endregion
}
