using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Represents an intrinsic of a SMU voltage component for a channel.
    /// </summary>
    ///
    public class SmuVSweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuVSweepRangeIntrinsic
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        public SmuVSweepRangeIntrinsic()
            : this(new VirtualSmu())
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="smu">The SMU object to be represented.</param>
        ///
        public SmuVSweepRangeIntrinsic(Smu smu)
            : base(smu)
        {
            // The default constructor sets start 0 V, stop 1 V, compliance 0.1 and power
            // compliance 0, the same values the Default class and the copy constructor's fallbacks
            // use; keep them in step if one changes.
            vs.Ranging = Default.Ranging;
            vs.Start = 0.0;
            vs.Stop = 1.0;
            vs.Compliance = 0.1;
            vs.PowerCompliance = 0.0;
            vs.SweepMode = SweepMode.LinearSingle;
            vs.Step = 1;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="x">The object to be copied.</param>
        ///
        public SmuVSweepRangeIntrinsic(ISmuVSweepRangeIntrinsic x)
            : base(x.Smu)
        {
            // Each field is copied on its own, so a value the target SMU rejects falls back to its
            // default without losing the fields that did pass.
            try
            {
                SetRanging(x.Ranging);
            }
            catch
            {
                vs.Ranging = Default.Ranging;
            }
            try
            {
                // SetStart checks the value against this SMU's voltage limit, so a start valid on
                // the source SMU can still be replaced by 0.0 here.
                SetStart(x.Start);
            }
            catch
            {
                vs.Start = 0.0;
            }
            try
            {
                SetStop(x.Stop);
            }
            catch
            {
                vs.Stop = 1.0;
            }
            try
            {
                SetCompliance(x.Compliance);
            }
            catch
            {
                vs.Compliance = 0.1;
            }
            try
            {
                // SetPowerCompliance stores nothing, so power compliance always stays at its zero
                // default after this copy.
                SetPowerCompliance(x.PowerCompliance);
            }
            catch
            {
                vs.PowerCompliance = 0.0;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="x">The object to be copied.</param>
        ///
        protected SmuVSweepRangeIntrinsic(SmuVSweepRangeIntrinsic x)
            : base(x)
        {
            // VoltageSource is a struct, so this assignment copies every field and the clone
            // shares no state with the source object.
            vs = x.vs;
        }

        /// <summary>
        /// Get/set the sweep ranging.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public SmuVsRanging Ranging
        {
            get
            {
                return GetRanging();
            }
            set
            {
                SetRanging(value);
            }
        }

        /// <summary>
        /// Get available sweep rangings.
        /// </summary>
        ///
        public SmuVsRangingSet Rangings
        {
            get
            {
                return Traits.VsRangings;
            }
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        ///
        public override object Clone()
        {
            return new SmuVSweepRangeIntrinsic(this);
        }

        /// <summary>
        /// Create a bias intrinsic having the same values with the SMU start voltage as bias output voltage.
        /// </summary>
        /// 
        public SmuVBiasIntrinsic CreateLeadBias()
        {
            SmuVStepBiasIntrinsic result = new SmuVStepBiasIntrinsic(Smu);
            result.Source = GetStart();
            result.Compliance = GetCompliance();
            return result;
        }

        /// <summary>
        /// Check the legitimacy of the voltage range settings.
        /// </summary>
        /// 
        /// <param name="mode">The sweep mode.</param>
        ///
        public override SmuSweepRangeIntrinsic Inspect(SweepMode mode)
        {
            Throw.ForNull(mode);
            // Each assignment writes the rounded value from the getter back into the field before
            // it is checked, so later checks and command building see the value at the current
            // resolution.
            VerifySource(vs.Start = GetStart().Value);
            VerifySource(vs.Stop = GetStop().Value);
            VerifyCompliance(vs.Compliance = GetCompliance().Value);
            VerifyPowerCompliance(vs.PowerCompliance = GetPowerCompliance().Value);
            // Runs after the compliance and source checks, because it compares the stored
            // compliance against a limit derived from the stored start and stop.
            AssertPowerInRange();
            // A log sweep cannot cross or touch zero, so start and stop must have the same nonzero
            // sign.
            AssertLogSweepPolarityConsistency(mode);
            return this;
        }

        /// <summary>
        /// Creates commands that provides equivalent configurations with these settings.
        /// </summary>
        /// 
        /// <param name="sweepMode">The sweep mode.</param>
        /// <param name="step">The sweep step count.</param>
        /// 
        /// <returns>Commands that provide equivalent configurations with these settings.</returns>
        ///
        public override ICommand[][] ToCommands(SweepMode sweepMode, int step)
        {
            Throw.ForNull(sweepMode);
            // The mode and step are kept in the fields so they reflect the last command set built.
            vs.SweepMode = sweepMode;
            vs.Step = step;
            // A double locus sweeps out and back, so it needs twice the triggers; for example, 11
            // steps give 22 triggers.
            int triggerCount = step * (sweepMode.Locus == SweepMode.SingleLocus ? 1 : 2);
            SourFuncTrigContOn sourFuncTrigContOn = new SourFuncTrigContOn();
            SourFuncModeVolt sourFuncModeVolt = new SourFuncModeVolt();
            SourFuncShapDC sourFuncShapDC = new SourFuncShapDC();
            SourVoltRangAuto sourVoltRangAuto = new SourVoltRangAuto();
            SourVoltRangAutoLlimMin sourVoltRangAutoLlimMin = new SourVoltRangAutoLlimMin();
            SourVoltImm sourVoltImm = new SourVoltImm();
            sourVoltImm.Source = vs.Start;
            SourVoltStar sourVoltStar = new SourVoltStar();
            sourVoltStar.Start = vs.Start;
            SourVoltStop sourVoltStop = new SourVoltStop();
            sourVoltStop.Stop = vs.Stop;
            SourVoltPoin sourVoltPoin = new SourVoltPoin();
            sourVoltPoin.Points = step;
            SourVoltModeSwe sourVoltModeSwe = new SourVoltModeSwe();
            SourSweSpac sourSweSpac = new SourSweSpac();
            sourSweSpac.Mode = sweepMode;
            SourSweSta sourSweSta = new SourSweSta();
            sourSweSta.Mode = sweepMode;
            SourSweRang sourSweRang = new SourSweRang();
            // The sweep ranging is locked, so the whole sweep runs on one range and does not
            // switch range between points.
            sourSweRang.Mode = SweepRangingModes.Lock;
            SensCurrProt sensCurrProt = new SensCurrProt();
            sensCurrProt.Protection = vs.Compliance;
            ArmTranCoun armTranCoun = new ArmTranCoun();
            armTranCoun.Count = 1;
            TrigTranCoun trigTranCoun = new TrigTranCoun();
            trigTranCoun.Count = triggerCount;
            // All commands target this SMU's channel and take no channel from the caller.
            sourFuncTrigContOn.Channel = sourFuncModeVolt.Channel = sourFuncShapDC.Channel = sourVoltRangAuto.Channel = sourVoltRangAutoLlimMin.Channel = sourVoltImm.Channel = sourVoltStar.Channel = sourVoltStop.Channel = sourVoltPoin.Channel = sourVoltModeSwe.Channel = sourSweSpac.Channel = sourSweSta.Channel = sourSweRang.Channel = sensCurrProt.Channel = armTranCoun.Channel = trigTranCoun.Channel = Smu.Channel;
            // One slot per frame; only the slot at this SMU's frame index is filled and the others
            // stay null, which callers must skip.
            ICommand[][] commands = new ICommand[4][];
            // The commands are sent in array order, so reordering this list changes the order the
            // instrument receives them; the voltage mode command comes after the sweep settings.
            commands[Smu.Channel.FrameIndex] = new ICommand[] {
                sourFuncTrigContOn,
                sourFuncShapDC,
                sourVoltRangAuto,
                sourVoltRangAutoLlimMin,
                sourVoltImm,
                sourVoltStar,
                sourVoltStop,
                sourVoltPoin,
                sourVoltModeSwe,
                sourSweSpac,
                sourSweSta,
                sourSweRang,
                sensCurrProt,
                sourFuncModeVolt,
                armTranCoun,
                trigTranCoun
            };
            return commands;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        ///
        public override ICommand[][] ToCommands(int outputNumber)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the sweep start value/ranging.
        /// </summary>
        ///
        /// <returns>The sweep start value/ranging.</returns>
        ///
        protected override IQualifiedDouble GetStart()
        {
            // With power compliance off, start and stop share the resolution of the range covering
            // the larger magnitude; otherwise each uses the resolution of its own range.
            return SetupIntrinsic.CreateQualifiedDouble(vs.Start, SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance) ? GetRange().Resolution : GetStartRange().Resolution);
        }

        /// <summary>
        /// Set the sweep start value/degrade ranging.
        /// </summary>
        /// 
        /// <param name="value">The sweep start value/ranging.</param>
        ///
        protected override void SetStart(IQualifiedDouble value)
        {
            // A null value sets the default start of 0 V; any other value must pass the voltage
            // limit check or an exception is thrown and the field is unchanged.
            vs.Start = VerifySource(value == null ? 0.0 : value.Value);
        }

        /// <summary>
        /// Get the sweep stop value/ranging.
        /// </summary>
        ///
        /// <returns>The sweep stop value/ranging.</returns>
        ///
        protected override IQualifiedDouble GetStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(vs.Stop, SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance) ? GetRange().Resolution : GetStopRange().Resolution);
        }

        /// <summary>
        /// Set the sweep stop value/degrade ranging.
        /// </summary>
        /// 
        /// <param name="value">The sweep stop value/ranging.</param>
        ///
        protected override void SetStop(IQualifiedDouble value)
        {
            // A null value sets the default stop of 1 V.
            vs.Stop = VerifySource(value == null ? 1.0 : value.Value);
        }

        /// <summary>
        /// Get the sweep compliance value/resolution.
        /// </summary>
        ///
        /// <returns>The sweep compliance value/resolution.</returns>
        ///
        protected override IQualifiedDouble GetCompliance()
        {
            // With power compliance on, the compliance carries zero resolution and is not auto
            // ranged; with it off, the traits build an auto ranging current value.
            return
                !SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance) ?
                SetupIntrinsic.CreateQualifiedDouble(vs.Compliance, 0.0, false) :
                Traits.CreateAutoRangingIsValue(vs.Compliance);
        }

        /// <summary>
        /// Set the sweep compliance value/resolution.
        /// </summary>
        /// 
        /// <param name="value">The sweep compliance value/resolution.</param>
        ///
        protected override void SetCompliance(IQualifiedDouble value)
        {
            vs.Compliance = VerifyCompliance(value == null ? 0.1 : value.Value);
        }

        /// <summary>
        /// Get the maximum settable sweep compliance value.
        /// </summary>
        ///
        /// <returns>The maximum settable sweep compliance value.</returns>
        ///
        protected override double GetComplianceLimit()
        {
            // The limit is the maximum current at 0 V output.
            return Smu.Traits.GetMaxIsFor(0.0);
        }

        /// <summary>
        /// Get the sweep power compliance value.
        /// </summary>
        ///
        /// <returns>The sweep power compliance value.</returns>
        ///
        protected override IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(Smu, vs.PowerCompliance);
        }

        /// <summary>
        /// Set the sweep power compliance value.
        /// </summary>
        /// 
        /// <param name="value">The sweep power compliance value.</param>
        ///
        protected override void SetPowerCompliance(IQualifiedDouble value)
        {
        }

        /// <summary>
        /// Get the sweep ranging.
        /// </summary>
        ///
        /// <returns>The sweep ranging.</returns>
        ///
        private SmuVsRanging GetRanging()
        {
            return vs.Ranging;
        }

        /// <summary>
        /// Set the sweep ranging.
        /// </summary>
        /// 
        /// <param name="value">The sweep ranging.</param>
        ///
        private void SetRanging(SmuVsRanging value)
        {
            vs.Ranging = value;
        }

        /// <summary>
        /// Get the voltage range to be set.
        /// </summary>
        ///
        /// <returns>The voltage range to be set.</returns>
        ///
        private SmuVsRange GetRange()
        {
            try
            {
                // The range must cover the larger of the two magnitudes, so start -5 and stop 3
                // select the range for 5 V.
                return Traits.GetVsRange(vs.Ranging, Math.Max(Math.Abs(vs.Start), Math.Abs(vs.Stop)));
            }
            catch
            {
                // If the traits reject the ranging or the value, the auto range for the maximum
                // voltage at 0 V is used, so the getters never throw here.
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// Get the sweep start range.
        /// </summary>
        ///
        /// <returns>The sweep start range.</returns>
        ///
        private SmuVsRange GetStartRange()
        {
            try
            {
                return Traits.GetVsRange(vs.Ranging, vs.Start);
            }
            catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// Get the sweep stop range.
        /// </summary>
        ///
        /// <returns>The sweep stop range.</returns>
        ///
        private SmuVsRange GetStopRange()
        {
            try
            {
                return Traits.GetVsRange(vs.Ranging, vs.Stop);
            }
            catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// Check the validity of the start/stop value.
        /// </summary>
        /// 
        /// <param name="value">The value to be checked.</param>
        ///
        /// <returns>The value checked.</returns>
        ///
        private double VerifySource(double value)
        {
            double vsLimit = Traits.GetMaxVsFor(0.0);
            // The tolerance of one part in ten million lets a value equal to the limit pass after
            // floating point rounding.
            if (Math.Abs(value) > vsLimit * 1.0000001) // Counter errors coming from double real representation problem.
            {
                throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, vsLimit);
            }
            return value;
        }

        /// <summary>
        /// Check the validity of the compliane value.
        /// </summary>
        /// 
        /// <param name="value">The value to be checked.</param>
        ///
        /// <returns>The value checked.</returns>
        ///
        private double VerifyCompliance(double value)
        {
            double icLimit = Traits.GetMaxIsFor(0.0);
            // Same tolerance as the voltage check; only the magnitude is compared, so a negative
            // compliance is checked by its absolute value.
            if (Math.Abs(value) > icLimit * 1.0000001) // Counter errors coming from double real representation problem.
            {
                throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, icLimit);
            }
            return value;
        }

        /// <summary>
        /// Check the validity of the power compliane value.
        /// </summary>
        /// 
        /// <param name="value">The value to be checked.</param>
        ///
        /// <returns>The value checked.</returns>
        ///
        private double VerifyPowerCompliance(double value)
        {
            return value;
        }

        /// <summary>
        /// Check the range consistency between the compliance and the sweep range.
        /// </summary>
        ///
        private void AssertPowerInRange()
        {
            // When power compliance is set, the current limit is not checked against the sweep
            // range.
            if (vs.PowerCompliance > 0.0)
            {
                return;
            }
            // The smaller of the maximum currents at start and at stop is used, so the compliance
            // must hold at both ends of the sweep.
            double maxAutoRangingIc = Math.Min(Traits.GetMaxIsFor(vs.Start), Traits.GetMaxIsFor(vs.Stop));
            if (Math.Abs(vs.Compliance) > maxAutoRangingIc * 1.0000001) // Counter errors coming from double real representation problem.
            {
                throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, maxAutoRangingIc);
            }
        }

        /// <summary>
        /// Check the sweep mode consistency.
        /// </summary>
        /// 
        /// <param name="mode">Sweep mode.</param>
        ///
        private void AssertLogSweepPolarityConsistency(SweepMode mode)
        {
            if (!(mode is LogSweepMode))
            {
                return;
            }
            // A product of zero or less means one end is zero or the ends have opposite signs.
            if (vs.Start * vs.Stop <= 0.0)
            {
                throw new SmuLogSweepPolarityException();
            }
        }

        /// <summary>
        /// Container class of default values
        /// </summary>
        ///
        public class Default
        {
            /// <summary>
            /// Initial value of the sweep start.
            /// </summary>
            ///
            public const double Start = 0.0;
            /// <summary>
            /// Initial value of the sweep stop.
            /// </summary>
            ///
            public const double Stop = 1.0;
            /// <summary>
            /// Initial value of the sweep compliance.
            /// </summary>
            ///
            public const double Compliance = 0.1;
            /// <summary>
            /// Initial value of the sweep power compliance.
            /// </summary>
            ///
            public const double PowerCompliance = 0.0;
            /// <summary>
            /// Initial value of the sweep ranging.
            /// </summary>
            ///
            public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
        }

        /// <summary>
        /// Contains the voltage source values.
        /// </summary>
        ///
        private struct VoltageSource
        {
            /// <summary>
            /// The ranging settings.
            /// </summary>
            ///
            public SmuVsRanging Ranging;
            /// <summary>
            /// The sweep start value.
            /// </summary>
            ///
            public double Start;
            /// <summary>
            /// The sweep stop value.
            /// </summary>
            ///
            public double Stop;
            /// <summary>
            /// The sweep compliance value.
            /// </summary>
            ///
            public double Compliance;
            /// <summary>
            /// The sweep power compliance value.
            /// </summary>
            ///
            public double PowerCompliance;
            /// <summary>
            /// The sweep mode.
            /// </summary>
            ///
            public SweepMode SweepMode;
            /// <summary>
            /// The sweep step count.
            /// </summary>
            ///
            public int Step;
        }

        /// <summary>
        /// Holds every source setting; copied by value in the protected copy constructor.
        /// </summary>
        private VoltageSource vs;
    }
}
