/*
 * Abstract base for the bias setup of one channel unit, tied to a resource descriptor. Subclasses
 * supply the unit, the descriptor and the data hooks. Both the public properties and the Spa
 * interface members read through the same protected GetChannelUnit and GetResDscr methods.
 */
using System;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using SpaSetupService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using GenericService = Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

using Agilent.B1500.DataModels;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class ChannelUnitBiasSetup : Setup, SpaService.IChannelUnitBiasSetup
    {
        #region Constructor
        protected ChannelUnitBiasSetup(ISetupContext context)
            : base(context)
        {
        }

        protected ChannelUnitBiasSetup(ChannelUnitBiasSetup x)
            : base(x)
        {
        }
        #endregion

        #region SpaService.IChannelUnitBiasSetup Pesonality
        SpaService.IChannelUnit SpaService.IChannelUnitBiasSetup.ChannelUnit
        {
            get
            {
                return this.GetChannelUnit();
            }
        }

        public ChannelUnit ChannelUnit
        {
            get
            {
                return this.GetChannelUnit();
            }
        }

        GenericService.IResourceDescriptor SpaService.IChannelUnitBiasSetup.ResDscr
        {
            get
            {
                return this.GetResDscr();
            }
        }

        /// <summary>
        /// Excluded from XML serialization, so the descriptor is not written or read by
        /// XmlSerializer through this property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public GenericService.ResourceDescriptor ResDscr
        {
            get
            {
                return this.GetResDscr();
            }
            set
            {
                this.SetResDscr(value);
            }
        }

        public abstract bool Dependent
        {
            get;
            set;
        }

        public bool Subordinate(GenericService.ResourceDescriptorSet dscrs)
        {
            // Stores the membership result in Dependent and returns it. A setup whose descriptor
            // is in the set is marked dependent, and any other setup is marked not dependent.
            return this.Dependent =
                Verify.NotNull(dscrs).Contains(this.GetResDscr());
        }

        public abstract bool Mutable
        {
            get;
        }

        public abstract void CollectData(DatumDescriptorSet data);

        public abstract Spa::ChannelDataGenerator SelectDatum(
            DatumDescriptorSet data);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void ConfineSourceRange()
        {
        }

        public virtual void WrapUp()
        {
            // By default, finishing up means sending the settings again through SetUp.
            this.SetUp();
        }

        public abstract void Inspect();
        #endregion

        protected abstract ChannelUnit GetChannelUnit();
        /// <summary>
        /// The descriptor identifies which resource this setup drives;
        /// BiasSetupSequence.ResourceEquality and Subordinate both compare against it.
        /// </summary>
        protected abstract GenericService.ResourceDescriptor GetResDscr();
        protected abstract void SetResDscr(GenericService.ResourceDescriptor value);
    }
}
