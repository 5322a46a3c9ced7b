/*
 * Models a current-pulse sweep on one SMU channel. Start, stop, pulse base, compliance, power
 * compliance, ranging and scale live in the private cs struct. The constructors fill cs from
 * defaults or from another I-sweep intrinsic, and fall back to a field's default when that field's
 * setter throws. The qualified-value getters round each level to the resolution of a pulsed
 * current range picked from the largest magnitude among the levels. Inspect writes the rounded
 * values back into cs and checks limits and log-sweep polarity, and ToCommands reads cs to build
 * one frame's command list, so calling Inspect first makes the commands carry rounded, checked
 * values.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Constant I-pulse sweep range.
    /// </summary>
    public class SmuIPulseSweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuISweepRangeIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// Default value.
        /// </summary>
        public class Default
        {
            public const double PulseBase = 0;
            public const double Start     = 0;
            public const double Stop      = .0001;
            public const double Compliance = 1;
            /// <summary>
            /// A power compliance of 0 feeds SetupIntrinsic.IsPwrCmpOff, whose answer decides which
            /// range GetStart and GetStop round to and how GetCompliance builds its value.
            /// </summary>
            public const double PowerCompliance = 0;
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public static readonly Series Scale = SweepScale.Linear;
        }

        /// <summary>
        /// Create a new SmuIPulseSweepRangeIntrinsic instance.
        /// </summary>
        public SmuIPulseSweepRangeIntrinsic() : this(new VirtualSmu()) { }

        /// <summary>
        /// Create a new SmuIPulseSweepRangeIntrinsic instance with SMU.
        /// </summary>
        /// <param name="smu">Universal source/monitor unit.</param>
        public SmuIPulseSweepRangeIntrinsic(Smu smu) : base(smu)
        {
            // These values are written straight into cs rather than through the Set methods, so
            // the defaults are not checked against this SMU's limits here.
            cs.Ranging = Default.Ranging;
            cs.PulseBase = Default.PulseBase;
            cs.Start = Default.Start;
            cs.Stop = Default.Stop;
            cs.Compliance = Default.Compliance;
            cs.PowerCompliance = Default.PowerCompliance;
            cs.Scale = Default.Scale;
        }

        /// <summary>
        /// Create a new SmuIPulseSweepRangeIntrinsic instance with SmuISweepRangeIntrinsic.
        /// </summary>
        /// <param name="x">SmuISweepRangeIntrinsic to copy from.</param>
        /// <exception cref="ArgumentNullException">x is null</exception>
        public SmuIPulseSweepRangeIntrinsic(ISmuISweepRangeIntrinsic x) : base(x.Smu)
        {
            // Each field goes through its setter so the value is checked against this SMU's
            // limits; if a setter throws, only that field takes its default and copying goes on
            // with the next one.
            try { SetRanging(x.Ranging);             } catch { cs.Ranging = Default.Ranging;                           }
            // PulseBase and Scale are not read from x, so a converted sweep always starts with a
            // zero base and a linear scale.
            cs.PulseBase = Default.PulseBase;
            try { SetStart(x.Start);                 } catch { cs.Start = Default.Start;                               }
            try { SetStop(x.Stop);                   } catch { cs.Stop = Default.Stop;                                 }
            try { SetCompliance(x.Compliance);       } catch { cs.Compliance = Default.Compliance;                     }
            // SetPowerCompliance in this class stores nothing, so x's power compliance is not
            // carried over by this line.
            try { SetPowerCompliance(x.PowerCompliance); } catch { cs.PowerCompliance = Default.PowerCompliance;       }
            cs.Scale = Default.Scale;
        }

        /// <summary>
        /// Create a copy of SmuIPulseSweepRangeIntrinsic.
        /// </summary>
        /// <param name="x">I-pulse sweep range intrinsic to copy from.</param>
        protected SmuIPulseSweepRangeIntrinsic(SmuIPulseSweepRangeIntrinsic x) : base(x)
        {
            // cs is a struct, so this assignment copies every field, and the clone and the
            // original change independently afterwards.
            cs = x.cs;
        }

        /// <summary>
        /// Gets the SMU traits.
        /// </summary>
        [XmlIgnore]
        public override SmuTraits Traits
        {
            // Each read builds a new PulsedSmuTraits around the base traits, and every range and
            // limit lookup in this class goes through it.
            get { return new PulsedSmuTraits(base.Traits); }
        }

        /// <summary>
        /// Gets or sets the initial pulse level.
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble PulseBase
        {
            // The returned value is rounded to the resolution of the range that covers start, stop
            // and base together (see GetRange).
            get { return GetPulseBase(); }
            set {        SetPulseBase(value); }
        }

        /// <summary>Gets or sets the initial pulse level as a number, the form XmlSerializer keeps.</summary>
        public double PulseBaseIO { get { return cs.PulseBase; } set { cs.PulseBase = value; } }

        /// <summary>
        /// Gets or sets the SMU current ranging type.
        /// </summary>
        [XmlIgnore]
        public SmuIsRanging  Ranging
        {
            get { return GetRanging(); }
            set {        SetRanging(value); }
        }

        /// <summary>
        /// Gets the available SMU current ranging types.
        /// </summary>
        public SmuIsRangingSet Rangings
        {
            // Only the pulsed ranging types are offered, not the DC ones.
            get { return this.Traits.PulsedIsRangings; }
        }

        /// <summary>
        /// Gets or sets the SMU sweep scale.
        /// </summary>
        [XmlIgnore]
        public Series Scale
        {
            // Setting an ExponentialSeries makes GetStart and GetStop round to their own narrower
            // ranges instead of the shared one.
            get { return cs.Scale; }
            set {        cs.Scale = value; }
        }

        /// <summary>
        /// Return a copy of the itself.
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Goes through the protected copy constructor, which copies cs wholesale without any
            // checks.
            return new SmuIPulseSweepRangeIntrinsic(this);
        }

        /// <summary>
        /// Create <see cref="SmuIBiasIntrinsic"/> object to lead this I-pulse sweep range.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Other than its constructors, this is the only means of creation of <see cref="SmuIBiasIntrinsic"/>
        /// object from outside of this class.
        /// </remarks>
        public SmuIBiasIntrinsic CreateLeadBias()
        {
            // The lead bias is a step bias on the same SMU whose level is the rounded pulse base
            // and whose compliance is this sweep's compliance.
            SmuIStepBiasIntrinsic x = new SmuIStepBiasIntrinsic(Smu);
            x.Source = GetPulseBase();
            x.Compliance = GetCompliance();

            return x;
        }

        /// <summary>
        /// Converts the sweep to file save syntax.
        /// </summary>
        /// <param name="mode">Sweep mode intrinsic object.</param>
        /// <returns>Returns this intrinsic sweep object.</returns>
        /// <exception cref="SmuLogSweepPolarityException">When log sweep mode used with inconsistent polarity sweep.</exception>
        public override SmuSweepRangeIntrinsic Inspect(SweepMode mode)
        {
            Throw.ForNull(mode);
            // Each level is replaced in cs by its rounded value before it is checked. Order
            // matters: PulseBase is rounded while Start and Stop are still unrounded, and Start
            // and Stop are then rounded against the new base.
            VerifySource     (cs.PulseBase = GetPulseBase().Value);
            VerifySource     (cs.Start = GetStart().Value);
            VerifySource     (cs.Stop = GetStop().Value);
            VerifyCompliance (cs.Compliance = GetCompliance().Value);
            // Power compliance is checked against the same voltage maximum as the compliance.
            VerifyCompliance (cs.PowerCompliance = GetPowerCompliance().Value);

            // The limit checks run on the values already rounded above.
            AssertLogSweepPolarityConsistency(mode);
            AssertBetweenIPulsePeakAndIPulseBaseConsistency();
            AssertPowerInRange();
            return this;
        }

        /// <summary>
        /// Converts the sweep to commands sent to the hardware.
        /// </summary>
        /// <param name="sweepMode">Sweep mode intrinsic object.</param>
        /// <param name="step">Number of steps.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">sweepMode is null</exception>
        public override ICommand[][] ToCommands(SweepMode sweepMode, Int32 step)
        {
            Throw.ForNull(sweepMode);
            cs.SweepMode = sweepMode;
            cs.Step      = step;

            // A double locus sweeps out and back, so the trigger count doubles. For example, step
            // 11 gives 11 triggers for a single locus and 22 otherwise.
            Int32 stepsTotal = step * (sweepMode.Locus == SweepMode.SingleLocus ? 1 : 2);
            var sourFuncTrigConOn           = new SourFuncTrigContOn();
            var outpHcapOff                 = new OutpHcapOff();
            var sourFuncModeIsrCurr         = new SourFuncModeCurr();
            var sourFuncShapePRbsoLev2       = new SourFuncShapPuls();
            var sourCurrRangAuto            = new SourCurrRangAuto();
            var sourCurrRangAutoLlimMin     = new SourCurrRangAutoLlimMin();
            var sourCurrImm                 = new SourCurrImm();
            var sourCurrStar                = new SourCurrStar();
            var sourCurrStop                = new SourCurrStop();
            var sourCurrPoin                = new SourCurrPoin();
            var sourCurrModeSwe             = new SourCurrModeSwe();
            var sourSweSpac                 = new SourSweSpac();
            var sourSweSta                  = new SourSweSta();
            var sourVprol                   = new SensVoltProt();
            var armTranCoun                 = new ArmTranCoun();
            var trigTranCoun                = new TrigTranCoun();

            // One chained assignment puts every command on this SMU's channel.
            sourFuncTrigConOn.Channel       = outpHcapOff.Channel
                                            = sourFuncModeIsrCurr.Channel
                                            = sourFuncShapePRbsoLev2.Channel
                                            = sourCurrRangAuto.Channel
                                            = sourCurrRangAutoLlimMin.Channel
                                            = sourCurrImm.Channel
                                            = sourCurrStar.Channel
                                            = sourCurrStop.Channel
                                            = sourCurrPoin.Channel
                                            = sourCurrModeSwe.Channel
                                            = sourSweSpac.Channel
                                            = sourSweSta.Channel
                                            = sourVprol.Channel
                                            = armTranCoun.Channel
                                            = trigTranCoun.Channel
                                            = this.Smu.Channel;
            // The immediate level is the pulse base, while start and stop carry the pulse peaks.
            sourCurrImm.Source              = cs.PulseBase;
            sourCurrStar.Start              = cs.Start;
            sourCurrStop.Stop               = cs.Stop;
            // Points gets the per-locus step count, whereas the trigger count below uses
            // stepsTotal.
            sourCurrPoin.Points             = step;
            sourSweSpac.Mode                = sweepMode;
            sourSweSta.Mode                 = sweepMode;
            sourVprol.Protection            = cs.Compliance;
            armTranCoun.Count               = 1;
            trigTranCoun.Count              = stepsTotal;
            // Holds one command list per frame, and only the slot at this SMU's FrameIndex is
            // filled, so the other three stay null. A FrameIndex outside 0 to 3 throws
            // IndexOutOfRangeException.
            var commands = new ICommand[4][];
            // The list order differs from the declaration order: the output and function-mode
            // commands come after voltage protection, and the arm and trigger counts come last.
            commands[this.Smu.Channel.FrameIndex] = new ICommand[] { sourFuncTrigConOn,
                                            sourFuncShapePRbsoLev2,
                                            sourCurrRangAuto,
                                            sourCurrRangAutoLlimMin,
                                            sourCurrImm,
                                            sourCurrStar,
                                            sourCurrStop,
                                            sourCurrPoin,
                                            sourCurrModeSwe,
                                            sourSweSpac,
                                            sourSweSta,
                                            sourVprol,
                                            outpHcapOff,
                                            sourFuncModeIsrCurr,
                                            armTranCoun,
                                            trigTranCoun, };
            return commands;
        }

        /// <summary>
        /// Converts the sweep to commands sent to the hardware.
        /// </summary>
        /// <param name="outputOrder">Output order number.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public override ICommand[][] ToCommands(int outputOrder)
        {
            // Only the overload that takes a sweep mode and a step count builds commands for this
            // sweep.
            throw new NotSupportedException();
        }


        // non-public stuffs for implementation of public methods and properties

        struct CurrentSource
        {
            public SmuIsRanging  Ranging;
            public Double PulseBase;
            public Double Start;
            public Double Stop;
            public Double Compliance;
            public Double PowerCompliance;
            public Series Scale;
            /// <summary>
            /// SweepMode and Step are written only by ToCommands and are not read anywhere in this
            /// class.
            /// </summary>
            public SweepMode SweepMode;
            public Int32 Step;
        }
        CurrentSource cs;

        /// <summary>
        /// With an exponential scale or power compliance on, Start rounds to the range for
        /// max(|base|, |start|); otherwise it rounds to the shared range. For example, with a log
        /// scale, start 1e-6, stop 1e-3 and base 0, the start keeps the fine resolution of a 1e-6
        /// range instead of a 1e-3 range.
        /// </summary>
        protected override IQualifiedDouble GetStart() { return SetupIntrinsic.CreateQualifiedDouble(cs.Start, cs.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance) ? GetStartRange().Resolution : GetRange().Resolution); }
        protected override IQualifiedDouble GetStop () { return SetupIntrinsic.CreateQualifiedDouble(cs.Stop, cs.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance) ? GetStopRange().Resolution : GetRange().Resolution); }
        protected override IQualifiedDouble GetCompliance() 
        {
            // With power compliance off, the compliance is reported as an auto-ranged voltage
            // value from the traits; otherwise it is a plain qualified value built with resolution
            // 0.
            if (SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance))
                return Traits.CreateAutoRangingVsValue(cs.Compliance);
            return SetupIntrinsic.CreateQualifiedDouble(cs.Compliance, 0, false);
        }
        /// <summary>
        /// The limit is the highest pulse-peak voltage allowed for a current compliance of zero.
        /// </summary>
        protected override Double GetComplianceLimit() { return Traits.GetMaxVPulsePeakForICompliance(0); }

        protected override void SetStart(IQualifiedDouble value)
        {
            // A null value resets Start to its default. VerifySource throws before cs changes if
            // the magnitude is too large.
            cs.Start = VerifySource(value == null ? Default.Start : value.Value);
        }

        protected override void SetStop(IQualifiedDouble value)
        {
            cs.Stop = VerifySource(value == null ? Default.Stop : value.Value);
        }

        protected override void SetCompliance(IQualifiedDouble value)
        {
            cs.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value);
        }

        protected override IQualifiedDouble GetPowerCompliance()
        {
            // The power compliance is built from the SMU and the stored number, not from the
            // traits.
            return SetupIntrinsic.CreatePwrCmp(Smu, cs.PowerCompliance);
        }

        protected override void SetPowerCompliance(IQualifiedDouble value)
        {
        }

        IQualifiedDouble GetPulseBase()
        {
            // Uses GetRange, so the base shares the resolution of a range wide enough for start,
            // stop and base.
            return SetupIntrinsic.CreateQualifiedDouble(cs.PulseBase, this.GetRange().Resolution);
        }

        void SetPulseBase(IQualifiedDouble value)
        {
            cs.PulseBase = VerifySource(value == null ? Default.PulseBase : value.Value);
        }

        SmuIsRanging GetRanging()
        {
            return cs.Ranging;
        }

        void SetRanging(SmuIsRanging value)
        {
            cs.Ranging = value;
        }

        SmuIsRange GetRange()
        {
            try
            {
                // The largest magnitude sets the range. For example, start -2e-3, stop 1e-3 and
                // base 5e-4 ask for a range covering 2e-3.
                Double x = Math.Max(Math.Abs(cs.Start), Math.Abs(cs.Stop));
                return Traits.GetPulsedIsRange(cs.Ranging, Math.Max(x, Math.Abs(cs.PulseBase)));
            }
            catch
            {
                // If the lookup throws for any reason, such as a value no range holds under the
                // chosen ranging, it falls back to the auto range at the SMU's maximum current for
                // 0 V.
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }
        SmuIsRange GetStartRange()
        {
            try
            {
                // Unlike GetRange, this ignores Stop, so a small start is not rounded to a range
                // sized for a large stop.
                return Traits.GetPulsedIsRange(cs.Ranging, Math.Max(Math.Abs(cs.PulseBase), Math.Abs(cs.Start)));
            }
            catch
            {
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }
        SmuIsRange GetStopRange()
        {
            try
            {
                return Traits.GetPulsedIsRange(cs.Ranging, Math.Max(Math.Abs(cs.PulseBase), Math.Abs(cs.Stop)));
            }
            catch
            {
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }

        Double VerifySource(Double value)
        {
            // The limit is the maximum current the traits give for 0 V.
            Double max = Traits.GetMaxIsFor(0);
            // The factor 1.0000001 allows a relative margin of 1e-7, so a value rounded to exactly
            // the maximum still passes. For example, a maximum of 0.1 accepts up to 0.10000001.
            if (Math.Abs(value) > max * 1.0000001)
                throw new  SmuISrcOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }

        Double VerifyCompliance(Double value)
        {
            // Compliance is checked against the maximum voltage for 0 A.
            Double max = Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max * 1.0000001)
                throw new  SmuVCmpOutOfRangeException(Traits.Qualifier.Name, max);
            return value;
        }

        void AssertIPulsePolarityConsistency()
        {
        }

        void AssertLogSweepPolarityConsistency(SweepMode mode)
        {
            // Polarity is checked only for log sweeps.
            if (!(mode is LogSweepMode)) return;
            // A product of zero or less means one end is zero or the ends differ in sign, which a
            // log sweep cannot span. For example, start 1e-6 and stop -1e-3 give a negative
            // product, and the check throws.
            if (cs.Start * cs.Stop <= 0)
                throw new  SmuLogSweepPolarityException();
        }

        void AssertBetweenIPulsePeakAndIPulseBaseConsistency()
        {
        }

        void AssertPowerInRange()
        {
            Double icmp = cs.Compliance;
            // The allowed voltage is the smallest limit among the start peak, stop peak and base,
            // so the tightest of the three levels decides. For example, if the base allows 40 but
            // a peak allows only 20, a compliance of 30 throws.
            Double vcmp = Math.Min(Traits.GetMaxVComplianceForIPulsePeak(cs.Start),
                                   Traits.GetMaxVComplianceForIPulsePeak(cs.Stop));
            vcmp = Math.Min(  vcmp, Traits.GetMaxVComplianceForIPulseBase(cs.PulseBase));
            // The same relative margin as in VerifySource lets a compliance sitting exactly on the
            // limit pass.
            if (Math.Abs(icmp) > vcmp * 1.0000001)
                throw new  SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, vcmp);
        }
    }
}
