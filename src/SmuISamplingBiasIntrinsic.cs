using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Changes its output current at hold state.
    /// </summary>
    public class SmuISamplingBiasIntrinsic : SmuIBiasIntrinsic
    {
        /// <summary>
        /// Default value.
        /// </summary>
        public struct Default
        {
            public const Double Base      = 0;
            public const Double Source    = .0001;
            public const Double Compliance = .1;
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
        }

        /// <summary>
        /// Create a new SmuISamplingBiasIntrinsic instance.
        /// </summary>
        public SmuISamplingBiasIntrinsic() : this(new VirtualSmu()) { }

        /// <summary>
        /// Create a new SmuISamplingBiasIntrinsic instance with SMU.
        /// </summary>
        /// <param name="smu">Universal source/monitor unit.</param>
        public SmuISamplingBiasIntrinsic(Smu smu) : base(smu)
        {
            // Defaults: auto ranging, a 0 A base, a 0.1 mA peak and a 0.1 V compliance.
            cs.Ranging = Default.Ranging;
            cs.StepBase = Default.Base;
            cs.StepPeak = Default.Source;
            cs.Compliance = Default.Compliance;
        }

        /// <summary>
        /// Create a new SmuISamplingBiasIntrinsic instance with SMU.
        /// </summary>
        /// <param name="x">SMU I-bias intrinsic to copy from.</param>
        /// <exception cref="ArgumentNullException">x is null</exception>
        public SmuISamplingBiasIntrinsic(SmuIBiasIntrinsic x) : base(x)
        {
            // Values the source holds that fail verification fall back to defaults; the base
            // always starts at its default of 0, because the source has no base.
            try { SetRanging(x.Ranging);                } catch { cs.Ranging = Default.Ranging;     }
            cs.StepBase = Default.Base;
            try { SetSource(x.Source);                  } catch { cs.StepPeak = Default.Source;     }
            try { SetCompliance(x.Compliance);          } catch { cs.Compliance = Default.Compliance;}
        }

        /// <summary>
        /// Creates a copy of SmuISamplingBiasIntrinsic.
        /// </summary>
        /// <param name="x">I-bias intrinsic to copy from.</param>
        protected SmuISamplingBiasIntrinsic(SmuISamplingBiasIntrinsic x) : base(x)
        {
            // Copying the struct makes a clone that is independent of the original.
            this.cs = x.cs;
        }

        /// <summary>
        /// Gets or sets the sampling base level.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Base
        {
            get { return GetBase();  }
            set {        SetBase(value); }
        }

        /// <summary>Gets or sets the sampling base level as a number, the form XmlSerializer keeps.</summary>
        public double BaseIO { get { return cs.StepBase; } set { cs.StepBase = value; } }

        /// <summary>
        /// Return a copy of the itself.
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            return new SmuISamplingBiasIntrinsic(this);
        }

        /// <summary>
        /// Converts the biases to file save syntax.
        /// </summary>
        /// <returns>this</returns>
        /// <exception cref="SmuVCmpOutOfPowerRangeException">Compliance value exceeds upper limit under given power range.</exception>
        public override SmuIBiasIntrinsic Inspect()
        {
            // The base and the peak are rounded to the resolution of the shared range and stored
            // before they are verified, so the saved file matches the hardware.
            VerifySource     (cs.StepBase = GetBase().Value);
            VerifySource     (cs.StepPeak = GetSource().Value);
            VerifyCompliance (cs.Compliance = GetCompliance().Value);

            // Both levels are checked with the same compliance, because the output switches
            // between them under one voltage protection setting.
            AssertPowerInRange(cs.StepBase, cs.Compliance);
            AssertPowerInRange(cs.StepPeak, cs.Compliance);
            return this;
        }

        /// <summary>
        /// Create <see cref="SmuIBiasIntrinsic"/> object to lead this bias sequence.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Other than its constructors, this is the only means of creation of <see cref="SmuIBiasIntrinsic"/>
        /// object from outside of this class.
        /// </remarks>
        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            // The lead bias is built from this object, so it starts out with this object's
            // settings.
            return new SmuIStepBiasIntrinsic(this);
        }


        /// <summary>
        /// Converts the sweep to commands sent to the hardware.
        /// </summary>
        /// <returns></returns>
        public override ICommand[][] ToCommands()
        {
            var sourFuncTrigConOn           = new SourFuncTrigContOn();
            var outpHcapOff                 = new OutpHcapOff();
            var sourFuncModeIsrCurr         = new SourFuncModeCurr();
            var sourFuncShapePRbsoLev2       = new SourFuncShapDC();
            var sourCurrRangAuto            = new SourCurrRangAuto();
            var sourCurrRangAutoLlimMin     = new SourCurrRangAutoLlimMin();
            var sourCurrImm                 = new SourCurrImm();
            var sourCurrTrig                = new SourCurrTrig();
            var sourCurrModeFix             = new SourCurrModeFix();
            var sourVprol                   = new SensVoltProt();

            sourFuncTrigConOn.Channel       = outpHcapOff.Channel
                                            = sourFuncModeIsrCurr.Channel
                                            = sourFuncShapePRbsoLev2.Channel
                                            = sourCurrRangAuto.Channel
                                            = sourCurrRangAutoLlimMin.Channel
                                            = sourCurrImm.Channel
                                            = sourCurrTrig.Channel
                                            = sourCurrModeFix.Channel
                                            = sourVprol.Channel
                                            = this.Smu.Channel;
            // The immediate level is the base that is output until the trigger; the trigger level
            // is the peak that it switches to.
            sourCurrImm.Source              = cs.StepBase;
            sourCurrTrig.Source             = cs.StepPeak;
            sourVprol.Protection            = cs.Compliance;
            // Four frames; only the frame of this unit's channel gets commands.
            var commands = new ICommand[4][];
            // The order of these commands is the order they are sent: the fixed-mode source with
            // the base and trigger levels is set before the output and source mode are set.
            commands[this.Smu.Channel.FrameIndex] = new ICommand[] { sourFuncTrigConOn,
                                            sourFuncShapePRbsoLev2,
                                            sourCurrRangAuto,
                                            sourCurrRangAutoLlimMin,
                                            sourCurrImm,
                                            sourCurrTrig,
                                            sourCurrModeFix,
                                            sourVprol,
                                            outpHcapOff,
                                            sourFuncModeIsrCurr, };
            return commands;
        }


        // non-public stuffs for implementation of public methods and properties

        struct CurrentSource
        {
            public SmuIsRanging  Ranging;
            public Double StepBase;
            public Double StepPeak;
            public Double Compliance;
        }
        CurrentSource cs;

        protected override SmuIsRanging       GetRanging()      { return cs.Ranging; }
        protected override SmuIsRangingSet    GetRangings()     { return Smu.Traits.IsRangings; }
        protected override void               SetRanging(SmuIsRanging value) { cs.Ranging = value; }
        protected override IQualifiedDouble   GetSource()       { return SetupIntrinsic.CreateQualifiedDouble(cs.StepPeak, GetSourceRange().Resolution); }
        protected override void               SetSource(IQualifiedDouble value) { cs.StepPeak = VerifySource(value == null ? Default.Source : value.Value); }
        protected override IQualifiedDouble   GetCompliance()   { return Smu.Traits.CreateAutoRangingVsValue(cs.Compliance); }
        protected override void               SetCompliance(IQualifiedDouble value) { cs.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value); }
        protected override Double             GetComplianceLimit() { return Smu.Traits.GetMaxVsFor(0);  }

        IQualifiedDouble GetBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(cs.StepBase, GetSourceRange().Resolution);
        }

        void SetBase(IQualifiedDouble value)
        {
            cs.StepBase = VerifySource(value == null ? Default.Base : value.Value);
        }

        SmuIsRange GetSourceRange()
        {
            try
            {
                // A single range must hold both the base and the peak, because the level changes
                // at the trigger with no change of range.
                return Smu.Traits.GetIsRange(cs.Ranging, Math.Max(Math.Abs(cs.StepPeak), Math.Abs(cs.StepBase)));
            }
            catch
            {
                // When the ranging setting cannot hold the levels, the auto range at the maximum
                // current is used so that the getters still work.
                return Smu.Traits.GetIsRange(SmuIsRanging.IsAuto, Smu.Traits.GetMaxIsFor(0));
            }
        }

        static void VerifyPolarity(CurrentSource cs)
        {
        }
    }
}
