/*
 * Models a current-pulse bias on one SMU channel: a base current, a peak current, a voltage
 * compliance and a ranging choice, all kept in one private struct. Values come in through the
 * verifying setters, or through the conversion constructor, which falls back to a default for each
 * copied value that fails. Inspect re-reads each value at the resolution of the current source
 * range and checks power at both the base and the peak. ToCommands turns the stored values into
 * one ordered command list for the channel's frame, and CreateLeadBias derives a step bias set to
 * the pulse base.
 */
using System;
using ICloneable = System.ICloneable;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIPulseBiasIntrinsic : SmuIBiasIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// Used by the SMU constructor, and as the fallback whenever a copied value throws or a
        /// setter receives null.
        /// </summary>
        public struct Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const Double PulseBase = 0;
            public const Double PulsePeak = 100e-6;  // 100uA
            public const Double Compliance = 0.1;  // 100mV
        }

        public SmuIPulseBiasIntrinsic() : this(new VirtualSmu())
        { }
        public SmuIPulseBiasIntrinsic(Smu smu) : base(smu)
        {
            pi.Ranging           = Default.Ranging;
            pi.PulseBase         = Default.PulseBase;
            pi.PulsePeak         = Default.PulsePeak;
            pi.Compliance        = Default.Compliance;
        }
        /// <summary>
        /// Ranging, source and compliance each go through their verifying setter in their own try,
        /// so a failing value is replaced by its default alone and the others are kept. The source
        /// of x becomes the pulse peak, while the base is always reset to the default of zero.
        /// </summary>
        public SmuIPulseBiasIntrinsic(SmuIBiasIntrinsic x) : base(x)
        {
            try { SetRanging (x.Ranging)  ; } catch { pi.Ranging   = Default.Ranging;   }
            pi.PulseBase = Default.PulseBase;
            try { SetSource  (x.Source)   ; } catch { pi.PulsePeak = Default.PulsePeak; }
            try { SetCompliance(x.Compliance); } catch { pi.Compliance = Default.Compliance; }
        }
        /// <summary>
        /// pi is a struct, so this assignment copies all four values and the clone shares none of
        /// them with x.
        /// </summary>
        protected SmuIPulseBiasIntrinsic(SmuIPulseBiasIntrinsic x) : base(x)
        { pi = x.pi; }

        [System.Xml.Serialization.XmlIgnore]
        public override SmuTraits Traits
        {
            // Wraps the base traits on each read, so every call returns a new PulsedSmuTraits
            // object.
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
            return new SmuIPulseBiasIntrinsic(this);
        }

        /// <summary>
        /// Each value is read through its getter, which qualifies it with the resolution of the
        /// range chosen for the current peak and base. The result is stored back and then verified.
        /// Power is checked at the base and at the peak, each against the same compliance. Returns
        /// this so calls can be chained.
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
            // The step bias is copied from this intrinsic, then its source is replaced by the
            // qualified pulse base.
            SmuIStepBiasIntrinsic leadBias = new SmuIStepBiasIntrinsic(this);
            leadBias.Source = PulseBase;
            return leadBias;
        }
        public override ICommand[][] ToCommands()
        {
            Double cmpl = pi.Compliance;
            // Compliance is checked against both pulse levels before any command is built, so a
            // bad setting throws here and yields no commands.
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

            // All ten commands must target this SMU's channel.
            ctcOnCmd.Channel = shapPuls.Channel =
            ranging.Channel = lower.Channel = pulseBottom.Channel = pulseTop.Channel = pulseMode.Channel = pulseVCmp.Channel =
            off.Channel = funcI.Channel = Smu.Channel;

            // Four slots, one per frame; only the slot at this channel's FrameIndex is filled and
            // the rest stay null, so FrameIndex must lie between 0 and 3.
            ICommand[][] commands = new ICommand[4][];
            commands[Smu.Channel.FrameIndex] = 
                new ICommand[] { ctcOnCmd, shapPuls, ranging, lower, pulseBottom, pulseTop, pulseMode, pulseVCmp, off, funcI };
            return commands;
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
            // A null value becomes the default peak of 100e-6 before verification, and the
            // verified result is what gets stored.
            pi.PulsePeak = VerifyPulsePeak(value == null ? Default.PulsePeak : value.Value);
        }

        protected override IQualifiedDouble GetCompliance()
        {
            // Compliance is qualified by the SMU's auto-ranging voltage traits, not by the current
            // source range.
            return Smu.Traits.CreateAutoRangingVsValue(pi.Compliance);
        }
        protected override void SetCompliance(IQualifiedDouble value)
        {
            pi.Compliance = VerifyPulseCompliance(value == null ? Default.Compliance : value.Value);
        }
        protected override double GetComplianceLimit()
        {
            // The limit is the value the traits report for a compliance of 0.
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
        /// The range is looked up for the larger magnitude of the two levels: with a peak of 100e-6
        /// and a base of -200e-6, it is chosen for 200e-6. If that lookup throws, auto ranging with
        /// the SMU's maximum current for 0 is used, so the getters still return a value.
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
        /// Holds all four values; PulseBaseIO writes here without verification, while the setters
        /// store verified values.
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
