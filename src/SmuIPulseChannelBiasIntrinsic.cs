/*
 * Describes a pulsed current bias for an SMU used as a pulse channel: base and peak currents, a
 * voltage compliance and a ranging choice, all kept in one private struct. The setters verify each
 * value before storing it. Converting from another bias keeps the ranging, source and compliance
 * where they pass verification and uses defaults where they do not. Inspect qualifies and
 * re-verifies every value and checks power at both levels. ToCommands emits one ordered command
 * list at the channel's frame index. CreateLeadBias builds a step bias that carries this pulse's
 * base and compliance.
 */
using System;
using ICloneable = System.ICloneable;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIPulseChannelBiasIntrinsic : SmuIBiasIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// Used by the SMU constructor, and as the fallback when a copied value fails or a setter
        /// receives null.
        /// </summary>
        public struct Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const Double PulseBase = 0;
            public const Double PulsePeak = 100e-6;  // 100uA
            public const Double Compliance = 0.1;  // 100mV
        }

        public SmuIPulseChannelBiasIntrinsic() : this(new VirtualSmu())
        { }
        public SmuIPulseChannelBiasIntrinsic(Smu smu) : base(smu)
        {
            pi.Ranging           = Default.Ranging;
            pi.PulseBase         = Default.PulseBase;
            pi.PulsePeak         = Default.PulsePeak;
            pi.Compliance        = Default.Compliance;
        }
        /// <summary>
        /// Each copied value is set in its own try, so one failure only resets that value to its
        /// default. The source of x becomes the pulse peak, and the base always starts at zero.
        /// </summary>
        public SmuIPulseChannelBiasIntrinsic(SmuIBiasIntrinsic x) : base(x)
        {
            try { SetRanging (x.Ranging); } catch { pi.Ranging   = Default.Ranging;   }
            pi.PulseBase = Default.PulseBase;
            try { SetSource(x.Source); } catch { pi.PulsePeak = Default.PulsePeak; }
            try { SetCompliance(x.Compliance); } catch { pi.Compliance = Default.Compliance; }
        }
        /// <summary>
        /// Copying the struct duplicates all four values, so later edits to the clone leave x
        /// unchanged.
        /// </summary>
        protected SmuIPulseChannelBiasIntrinsic(SmuIPulseChannelBiasIntrinsic x) : base(x)
        { pi = x.pi; }

        [System.Xml.Serialization.XmlIgnore]
        public override SmuTraits Traits
        {
            // A new PulsedSmuTraits wrapper is created on each read.
            get { return new PulsedSmuTraits(base.Traits); }
        }
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble PulseBase
        {
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }

        /// <summary>Gets or sets the pulse base as a number, the form XmlSerializer keeps.</summary>
        public double PulseBaseIO { get { return pi.PulseBase; } set { pi.PulseBase = value; } }

        public override Object Clone()
        {
            return new SmuIPulseChannelBiasIntrinsic(this);
        }

        /// <summary>
        /// The getters qualify each value with the resolution of the source range chosen from the
        /// current peak and base. The qualified value is written back before it is verified. Power
        /// is then checked at the base and at the peak against the one compliance.
        /// </summary>
        public override SmuIBiasIntrinsic Inspect()
        {
            VerifyPulseBase         (pi.PulseBase  = GetPulseBase()        .Value);
            VerifyPulsePeak         (pi.PulsePeak  = GetSource()           .Value);
            VerifyPulseCompliance   (pi.Compliance = GetCompliance()       .Value);
            AssertPulsePowerInRange(pi.PulseBase, pi.Compliance);
            AssertPulsePowerInRange(pi.PulsePeak, pi.Compliance);
            return this;
        }
        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            // The step bias starts from the bare Smu and gets nothing else from this intrinsic, so
            // both the source, set to the pulse base, and the compliance are copied over
            // explicitly.
            SmuIStepBiasIntrinsic leadBias = new SmuIStepBiasIntrinsic(Smu);
            leadBias.Source = PulseBase;
            leadBias.Compliance = GetCompliance();
            return leadBias;
        }
        public override ICommand[][] ToCommands()
        {
            Double cmpl = pi.Compliance;
            // Compliance is validated against both the peak and the base before any command
            // exists.
            SetupIntrinsic.AssertVCmpInRange(cmpl, pi.PulsePeak, pi.PulseBase);
            SourFuncTrigContOn  ctcOnCmd = new SourFuncTrigContOn();
            OutpHcapOff         off      = new OutpHcapOff();
            SourFuncModeCurr    funcI    = new SourFuncModeCurr();
            SourFuncShapPuls    shapPuls = new SourFuncShapPuls();
            SourCurrRangAuto    ranging  = new SourCurrRangAuto();
            SourCurrRangAutoLlimMin lower= new SourCurrRangAutoLlimMin();
            SourCurrImm         pulseBottom = new SourCurrImm();
            pulseBottom.Source    = pi.PulseBase;
            SourCurrTrig        pulseTop    = new SourCurrTrig();
            pulseTop.Source       = pi.PulsePeak;
            SourCurrModeFix     pulseMode   = new SourCurrModeFix();
            SensVoltProt        pulseVCmp   = new SensVoltProt();
            pulseVCmp.Protection = pi.Compliance;

            // Every command in the list is bound to this SMU's channel.
            ctcOnCmd.Channel = shapPuls.Channel =
            ranging.Channel = lower.Channel = pulseBottom.Channel = pulseTop.Channel = pulseMode.Channel = pulseVCmp.Channel =
            off.Channel = funcI.Channel = Smu.Channel;

            // Only the slot at this channel's FrameIndex is filled, so FrameIndex must be between
            // 0 and 3. The other three slots stay null.
            ICommand[][] commands = new ICommand[4][];
            commands[Smu.Channel.FrameIndex] = 
                new ICommand[] { ctcOnCmd, shapPuls, ranging, lower, pulseBottom, pulseTop, pulseMode, pulseVCmp, off, funcI };
            return commands;
        }
        public ICommand[][] ToCommands(int outputOrder)
        {
            throw new NotSupportedException();
        }

        protected override SmuIsRanging GetRanging()
        {
            return pi.Ranging;
        }
        protected override void SetRanging(SmuIsRanging value)
        {
            pi.Ranging = value;
        }

        protected override SmuIsRangingSet GetRangings()
        {
            return Smu.Traits.PulsedIsRangings;
        }
        protected override IQualifiedDouble GetSource()
        {
            return SetupIntrinsic.CreateQualifiedDouble(pi.PulsePeak, GetSourceRange().Resolution);
        }
        protected override void SetSource(IQualifiedDouble value)
        {
            // A null value selects the 100e-6 default peak, which is still verified before it is
            // stored.
            pi.PulsePeak = VerifyPulsePeak(value == null ? Default.PulsePeak : value.Value);
        }

        protected override IQualifiedDouble GetCompliance()
        {
            // Qualified through the SMU's auto-ranging voltage traits rather than the current
            // source range.
            return Smu.Traits.CreateAutoRangingVsValue(pi.Compliance);
        }
        protected override void SetCompliance(IQualifiedDouble value)
        {
            pi.Compliance = VerifyPulseCompliance(value == null ? Default.Compliance : value.Value);
        }
        protected override double GetComplianceLimit()
        {
            // The traits are asked for the limit at a compliance of 0.
            return Smu.Traits.GetMaxVPulsePeakForICompliance(0);
        }

        IQualifiedDouble GetPulseBase()
        {
            return SetupIntrinsic.CreateQualifiedDouble(pi.PulseBase, GetSourceRange().Resolution);
        }
        void SetPulseBase(IQualifiedDouble value)
        {
            pi.PulseBase = VerifyPulseBase(value == null ? Default.PulseBase : value.Value);
        }
        /// <summary>
        /// The range is looked up for the larger of the two magnitudes: a peak of 50e-6 with a base
        /// of -1e-3 uses 1e-3. If that lookup throws, the auto range for the SMU's maximum current
        /// at 0 is used, so the getters still produce a value.
        /// </summary>
        SmuIsRange GetSourceRange()
        {
            try
            {
                return Smu.Traits.GetPulsedIsRange(pi.Ranging, Math.Max(Math.Abs(pi.PulsePeak), Math.Abs(pi.PulseBase)));
            }
            catch
            {
                return Smu.Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Smu.Traits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// PulseBaseIO writes here unchecked; the setters and Inspect store verified values.
        /// </summary>
        PulsedCurrent pi;
        private struct PulsedCurrent
        {
            public SmuIsRanging Ranging;
            public Double PulseBase;
            public Double PulsePeak;
            public Double Compliance;
        }
    }
}
