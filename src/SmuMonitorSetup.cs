/*
 * Base for setups that monitor one SMU during a measurement, holding its descriptor and a lazily
 * secured Smu object. GetSmu secures the Smu from the descriptor on first use and caches it.
 * Preset and the SmuDscr setter re-secure it at once, so the cache follows a new context or
 * descriptor. The ADC type always reads as the high-speed ADC, and the measurement is always
 * compliance side. Derived classes supply the datum name, data selection, the pulsed clone and
 * inspection.
 */
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SmuMonitorSetup : Setup, ISmuMonitorSetup
	{
        /// <summary>
        /// Never null; both the constructor and the setter pass it through Verify.NotNull.
        /// </summary>
        private SmuDescriptor   smuDscr;
        /// <summary>
        /// Cache filled by GetSmu, Preset or the SmuDscr setter; null until one of them runs.
        /// </summary>
        private Smu             smu;

        public abstract string DatumName { get; }
        public abstract SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection);
        public abstract SmuMonitorSetup CloneForPulsed();
        public abstract void Inspect();
        public    SmuMonitorSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }
        public    SmuMonitorSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
        {
            this.smuDscr = Verify.NotNull(smuDscr);
            this.smu = null;
        }
        protected SmuMonitorSetup(SmuMonitorSetup x) : base(x)
        {
            this.smuDscr = x.smuDscr.Clone();
            // The descriptor is cloned, but the secured Smu object is shared with the source.
            this.smu = x.smu;
        }
        public    SmuDescriptor SmuDscr
        {
            get
            {
                return this.smuDscr;
            }
            set
            {
                // Stores the descriptor first, then secures the SMU from it at once instead of
                // waiting for GetSmu.
                this.smu = SecureSmu(this.smuDscr = Verify.NotNull(value));
            }
        }
        public    Smu Smu
        {
            get
            {
                return GetSmu();
            }
        }
        IAdcType    ISmuMonitorSetup.AdcType
        {
            get
            {
                // Always the high-speed ADC; the setter only checks that a value belongs to
                // AdcType.Set and stores nothing.
                return AdcType.HsAdc;
            }
            set
            {
                SetAdcType(value);
            }
        }
        public    AdcType AdcType
        {
            get
            {
                return AdcType.HsAdc;
            }
            set
            {
                SetAdcType(value);
            }
        }
        IAdcTypeSet ISmuMonitorSetup.AdcTypes
        {
            get
            {
                return AdcType.Set;
            }
        }
        public    IDescriptor Measurement
        {
            get
            {
                // Always compliance side, the only member of MeasurementType.Set.
                return MeasurementType.ComplianceSide;
            }
            set
            {
            }
        }
        public    IDescriptorSet  Measurements
        {
            get
            {
                return MeasurementType.Set;
            }
        }
        #region Implements ISetup
        public    virtual bool Mutable
        {
            get
            {
                // Always true here; derived classes may override it.
                return true;
            }
        }
        #endregion
        #region ISetupWritable
        public override void    Preset(ISetupContext context)
        {
            base.Preset(context);
            // After the base preset, re-secures the SMU so the cache belongs to the new context.
            Preset();
        }
        #endregion
        #region Accessor Helpers
        protected Smu   GetSmu()
        {
            // The first call secures and stores the SMU; later calls return that same object until
            // Preset or the SmuDscr setter replaces it.
            return (null != this.smu) ? this.smu : this.smu = SecureSmu(this.smuDscr);
        }
        #endregion
        public class    MeasurementType
        {
            public static readonly IDescriptor          ComplianceSide;
            public static readonly IDescriptorSet       Set;

            /// <summary>
            /// Builds a one-member set holding ComplianceSide.
            /// </summary>
            static MeasurementType()
            {
                ComplianceSide  = new Descriptor("Compliance Side");
                DescriptorSet   set = new DescriptorSet();
                set.Add(ComplianceSide);
                Set             = set;
            }
        }
        #region Private Methods
        private void    Preset()
        {
            smu = SecureSmu(smuDscr);
        }
        private void    SetAdcType(IAdcType value)
        {
            // The index result is discarded; the call only checks that the value is in
            // AdcType.Set.
            Verify.ContainedIn(AdcType.Set, value);
        }
        #endregion
    }
}
