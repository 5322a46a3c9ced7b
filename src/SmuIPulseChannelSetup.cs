namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
    using System;
    using System.Xml.Serialization;

    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;

    /// <summary>
    /// SMU Pulse Setup for SMU-I Pulsed Pulse Output
    /// </summary>
    /// <remarks>
    /// Concrete class.
    /// </remarks>
    [XmlRoot("SmuIPulseChannelSetup", Namespace="Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public class SmuIPulseChannelSetup : SmuPulseChannelSetup, ISmuIPulseChannelSetup {
        /// <summary>
        /// Stays null until Associate is called; while null the pulse base reads as zero and writes
        /// to it are dropped.
        /// </summary>
        private ISmuIPulseIntrinsic iPulse;

        /// <summary>
        /// SMU-I Pulse Setup for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <remarks>
        /// This constructor is exclusively designed for instruments that don't have an any SMU.
        /// </remarks>
        public SmuIPulseChannelSetup() : this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual()) {
        }

        /// <summary>
        /// SMU-I Pulse Setup for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <param name="context">Setup context.</param>
        /// <param name="smuDscr">Bound SMU descriptor.</param>
        public SmuIPulseChannelSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor smuDscr) : base(context, smuDscr) {
            // A new setup starts unbound, so GetPulseBase returns zero until an intrinsic is
            // associated.
            this.iPulse = null;
        }

        /// <summary>
        /// SMU-I Pulse Setup for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <param name="x">Prototype.</param>
        /// <remarks>
        /// Copy constructor.
        /// </remarks>
        protected SmuIPulseChannelSetup(SmuIPulseChannelSetup x) : base(x) {
            // The copy is not bound to the prototype's intrinsic; it must be associated again, so
            // copies never share one intrinsic.
            this.iPulse = null;
        }

        /// <summary>
        /// Array of available pulse base values.
        /// </summary>
        /// <remarks>
        /// Note: This property is just for future use.
        /// </remarks>
        [XmlIgnore()]
        public override IQualifiedDouble[] PulseBases {
            get {
                // The values come from the bound SMU's traits, so the list changes with the SMU
                // descriptor.
                return GetSmu().Traits.GetTypicalISources();
            }
        }

        /// <summary>
        /// Clone and return a copy of this object.
        /// </summary>
        /// <returns>Copied object.</returns>
        public override System.Object Clone() {
            return new SmuIPulseChannelSetup(this);
        }

        /// <summary>
        /// Associate SMU-I pulse intrinsic.
        /// </summary>
        /// <param name="iPulse">iPulse intrinsic.</param>
        /// <remarks>
        /// Channel setup for SMU-I pulse output and intrinsic for SMU-I pulse output are composites. And thus this method associates each parts of the composites that each other corresspond.
        /// </remarks>
        public void Associate(ISmuIPulseIntrinsic iPulse) {
            // A null intrinsic is rejected here, so the null check in GetPulseBase only covers the
            // unassociated state.
            Throw.ForNull(iPulse);
            this.iPulse = iPulse;
        }

        /// <summary>
        /// Get pulse base.
        /// </summary>
        /// <returns>Pulse base.</returns>
        protected override IQualifiedDouble GetPulseBase() {
            // Without an associated intrinsic the base is reported as a qualified zero rather than
            // throwing.
            if (iPulse != null) {
                return iPulse.PulseBase;
            } else {
                return SetupIntrinsic.CreateQualifiedDouble(0, 0, false);
            }
        }

        /// <summary>
        /// Set pulse base.
        /// </summary>
        /// <param name="value">Pulse base.</param>
        protected override void SetPulseBase(IQualifiedDouble value) {
            // Writes before association are silently discarded, not stored for later.
            if (iPulse != null) {
                iPulse.PulseBase = value;
            }
        }
    }
}
