/*
 * Keeps an ordered list of per-channel bias setups and builds new entries from resource
 * descriptors by asking a provider set for a matching setup. Entries are created with the
 * sequence's own context, which stays a NullSetupContext until the base Preset replaces it and
 * pushes it to every entry. Members that take Spa interface types convert them to Setup with an
 * 'as' cast and hand them to SetupSequence. ResourceEquality lets IndexOf find an entry by the
 * descriptor it was built for.
 */
using System;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using GenericService = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

using Agilent.B1500.DataModels;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class BiasSetupSequence : SetupSequence, Spa::ServiceInterface.IBiasSetupSequence
    {
        #region Constructor
        public BiasSetupSequence()
            : this(new ChannelUnitBiasSetupProviderSet())
        {
        }

        public BiasSetupSequence(ChannelUnitBiasSetup[] setups)
            : this(setups, new ChannelUnitBiasSetupProviderSet())
        {
        }

        protected BiasSetupSequence(ChannelUnitBiasSetupProviderSet providers)
        {
            Throw.ForNull(providers);
            this.providers = providers;
        }

        protected BiasSetupSequence(
            ChannelUnitBiasSetup[] setups,
            ChannelUnitBiasSetupProviderSet providers)
            : base(setups)
        {
            Throw.ForNull(providers);
            this.providers = providers;
        }

        protected BiasSetupSequence(BiasSetupSequence x)
            : base(x)
        {
            // Providers are shared with the source rather than copied, while the base copy
            // constructor clones each contained setup.
            this.providers = x.providers;
        }
        #endregion

        #region ServiceInterface.IBiasSetupSequence Realization
        SpaService.IChannelUnitBiasSetup SpaService.IBiasSetupSequence.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        public ChannelUnitBiasSetup this[int index]
        {
            get
            {
                // The cast assumes every stored entry is a ChannelUnitBiasSetup, which the typed
                // constructors and the Add, Insert and AddRange paths keep true.
                return (ChannelUnitBiasSetup)base[index];
            }
        }

        public override object Clone()
        {
            return new BiasSetupSequence(this);
        }
        #endregion

        #region Public Methods
        public int IndexOf(SpaService.IChannelUnitBiasSetup setup)
        {
            // An argument that is not a Setup becomes null here, so it is reported as -1 as long
            // as no null entry is stored.
            return base.IndexOf(setup as Spa2900A.Setup);
        }

        public int IndexOf(GenericService.IResourceDescriptor resDscr)
        {
            return base.IndexOf(
                new ResourceEquality(resDscr));
        }

        public ChannelUnitBiasSetup Insert(
            int index,
            GenericService.IResourceDescriptor resDscr)
        {
            Throw.ForNull(resDscr);
            ChannelUnitBiasSetup s =
                this.providers.Create(base.Context, resDscr);
            // When no provider recognises the descriptor, Create returns null, the sequence is
            // left unchanged and the null is passed back to the caller.
            if (s != null)
            {
                base.Insert(index, s);
            }
            return s;
        }

        public ChannelUnitBiasSetup Add(GenericService.IResourceDescriptor resDscr)
        {
            Throw.ForNull(resDscr);
            ChannelUnitBiasSetup s =
                this.providers.Create(base.Context, resDscr);
            if (s != null)
            {
                base.Add(s);
            }
            return s;
        }

        public void AddRange(GenericService.IResourceDescriptorSet resDscrs)
        {
            Throw.ForNull(resDscrs);

            ChannelUnitBiasSetup[] setups =
                new ChannelUnitBiasSetup[((IDescriptorSet)resDscrs).Count];
            // Builds every setup before adding any. If one descriptor yields no setup, the method
            // returns early and nothing is added, so the range goes in whole or not at all.
            for (int i = 0; i < setups.Length; i++)
            {
                setups[i] =
                    this.providers.Create(base.Context, resDscrs[i]);
                if (setups[i] == null) return;
            }

            base.AddRange(setups);
        }

        public int Move(SpaService.IChannelUnitBiasSetup setup, int step)
        {
            // A non-Setup argument becomes null, which the base Move cannot find and rejects with
            // ArgumentException.
            return base.Move(setup as Spa2900A.Setup, step);
        }

        public void Remove(SpaService.IChannelUnitBiasSetup setup)
        {
            base.Remove(setup as Spa2900A.Setup);
        }

        public ChannelUnitBiasSetup[] ToArray()
        {
            return (ChannelUnitBiasSetup[])base.ToArray(typeof(ChannelUnitBiasSetup));
        }
        #endregion

        #region Nested Classes
        public class ResourceEquality : SetupSequence.IPredicate
        {
            #region Constructor
            public ResourceEquality(GenericService.IResourceDescriptor key)
            {
                this.key = key;
            }
            #endregion
            #region Methods
            public bool Test(Setup x)
            {
                ChannelUnitBiasSetup s = x as ChannelUnitBiasSetup;
                // Entries of other Setup types never match, and matching relies on the
                // descriptor's own Equals.
                return s != null && s.ResDscr.Equals(this.key);
            }
            #endregion
            #region Storage
            private readonly GenericService.IResourceDescriptor key;
            #endregion
        }
        #endregion

        #region Storage
        private ChannelUnitBiasSetupProviderSet providers;
        #endregion
    }
}
