/*
 * Holds the settings of a current-sourcing SMU sweep (ranging, start, stop, voltage compliance,
 * power compliance, scale) in one struct and turns them into a command list for the SMU's frame.
 * Setters check each magnitude against limits from Traits and store plain doubles, while getters
 * wrap them as qualified doubles whose resolution comes from a current range picked from the
 * ranging and the source magnitudes. Inspect reads each value back through its getter, re-verifies
 * it and stores it again, then checks the power and log-sweep polarity rules. ToCommands then
 * records the sweep mode and step and builds the commands from the stored values.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuISweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuISweepRangeIntrinsic
    {
        #region types

        /// <summary>
        /// Keeping every setting in one value type lets the copy constructor take them all in a
        /// single assignment.
        /// </summary>
        struct CurrentSource
        {
            public SmuIsRanging Ranging;
            public double Start, Stop, Compliance, PowerCompliance;
            public Series Scale;
            public SweepMode SweepMode;
            public int Step;
        }

        public class Default
        {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;

            public static readonly Series Scale = SweepScale.Linear;

            /// <summary>
            /// Setters fall back to these when handed null, and the converting constructor falls
            /// back to them when a setter throws.
            /// </summary>
            public const double Start = 0, Stop = 100e-6, Compliance = 1, PowerCompliance = 0;
        }

        #endregion

        #region fields

        CurrentSource cs;

        #endregion

        #region ctors

        public SmuISweepRangeIntrinsic()
            :this(new VirtualSmu())
        { }

        /// <summary>
        /// SweepMode and Step start as LinearSingle and 1; ToCommands overwrites both.
        /// </summary>
        public SmuISweepRangeIntrinsic(Smu smu)
            : base(smu)
        {       
            cs.Ranging = Default.Ranging;
            cs.Start = Default.Start;
            cs.Stop = Default.Stop;
            cs.Compliance = Default.Compliance;
            cs.PowerCompliance = Default.PowerCompliance;
            cs.Scale = Default.Scale;
            cs.SweepMode = SweepMode.LinearSingle;
            cs.Step = 1;
        }

        /// <param name="x">it is assumed never to be null</param>
        public SmuISweepRangeIntrinsic(ISmuISweepRangeIntrinsic x)
            : base(x.Smu)
        {
            // Each value is copied on its own, so one that fails verification reverts to its
            // default without affecting the rest; SetPowerCompliance stores nothing, so
            // PowerCompliance keeps the struct's zero here.
            try { SetRanging(x.Ranging); }
            catch { cs.Ranging = Default.Ranging; }
            try { SetStart(x.Start); }
            catch { cs.Start = Default.Start; }
            try { SetStop(x.Stop); }
            catch { cs.Stop = Default.Stop; }
            try { SetCompliance(x.Compliance); }
            catch { cs.Compliance = Default.Compliance; }
            try { SetPowerCompliance(x.PowerCompliance); }
            catch { cs.PowerCompliance = Default.PowerCompliance; }
            // Scale is always reset to the default rather than taken from the source object.
            cs.Scale = Default.Scale;
        }

        /// <param name="x">it is assumed never to be null</param>
        protected SmuISweepRangeIntrinsic(SmuISweepRangeIntrinsic x)
            : base(x)
        {
            // Struct assignment copies every field, so later edits to one object's doubles do not
            // reach the other.
            cs = x.cs;
        }

        #endregion

        #region properties

        [System.Xml.Serialization.XmlIgnore]
        public SmuIsRanging Ranging
        {
            get { return GetRanging(); }
            set { SetRanging(value); }
        }

        public SmuIsRangingSet Rangings { get { return Traits.IsRangings; } }

        [System.Xml.Serialization.XmlIgnore]
        public Series Scale
        {
            get { return cs.Scale; }
            set { cs.Scale = value; }
        }
        
        #endregion

        #region methods

        #region overrides

        public override object Clone()
        {
            return new SmuISweepRangeIntrinsic(this);
        }

        public SmuIBiasIntrinsic CreateLeadBias()
        {
            // The lead bias sources the sweep's start value with the same compliance.
            return new SmuIStepBiasIntrinsic(Smu)
            {
                Source = GetStart(),
                Compliance = GetCompliance()
            };
        }

        public override SmuSweepRangeIntrinsic Inspect(SweepMode mode)
        {
            Throw.ForNull(mode);
            // Each assignment stores the getter's Value back into cs before the check, so the
            // checks run on what the getters report.
            VerifySource(cs.Start = GetStart().Value);
            VerifySource(cs.Stop = GetStop().Value);
            VerifyCompliance(cs.Compliance = GetCompliance().Value);
            VerifyPowerCompliance(cs.PowerCompliance = GetPowerCompliance().Value);
            AssertPowerInRange();
            AssertLogSweepPolarityConsistency(mode);
            return this;
        }

        public override ICommand[][] ToCommands(SweepMode sweepMode, int step)
        {
            Throw.ForNull(sweepMode);
            cs.SweepMode = sweepMode;
            cs.Step = step;
            // A single-locus sweep triggers once per step, any other locus twice, e.g. step 11 in
            // a double sweep gives 22 triggers, while SourCurrPoin below still gets 11.
            int points = step * (sweepMode.Locus == SweepMode.SingleLocus ? 1 : 2);

            #region commands

            var trigCont = new SourFuncTrigContOn();
            var hcapOff = new OutpHcapOff();
            var funcMode = new SourFuncModeCurr();
            var funcShape = new SourFuncShapDC();
            var rang = new SourCurrRangAuto();
            var autoRangeLimitMin = new SourCurrRangAutoLlimMin();
            var imm = new SourCurrImm { Source = cs.Start };
            var start = new SourCurrStar { Start = cs.Start };
            var stop = new SourCurrStop { Stop = cs.Stop };
            var points_ = new SourCurrPoin { Points = step };
            var mode = new SourCurrModeSwe();
            var space = new SourSweSpac { Mode = sweepMode };
            var state = new SourSweSta { Mode = sweepMode };
            var ranging = new SourSweRang { Mode = SweepRangingModes.Best };
            var prot = new SensVoltProt { Protection = cs.Compliance };
            var armCount = new ArmTranCoun { Count = 1 };
            var trigCount = new TrigTranCoun { Count = points };
            // Every command is addressed to this SMU's channel.
            trigCont.Channel = hcapOff.Channel =
            funcMode.Channel = funcShape.Channel =
            rang.Channel = autoRangeLimitMin.Channel =
            imm.Channel = start.Channel = stop.Channel = points_.Channel =
            mode.Channel = space.Channel = state.Channel = ranging.Channel =
            prot.Channel = armCount.Channel = trigCount.Channel =
            Smu.Channel;

            #endregion

            // Four frame slots; only the SMU's own frame is filled and the other entries stay
            // null.
            var commands = new ICommand[4][];
            commands[Smu.Channel.FrameIndex] = new ICommand[]
            {
                trigCont, 
                funcShape, rang,
                autoRangeLimitMin, imm,
                start, stop, points_, mode, space, state, ranging, prot,
                hcapOff, funcMode, armCount, trigCount
            };
            return commands;
        }
        
        public override ICommand[][] ToCommands(int outputNumber)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region state adapting utilities

        /// <summary>
        /// An exponential scale or active power compliance takes the resolution of each endpoint's
        /// own range; otherwise one range covering the larger magnitude is used, e.g. start -1e-3
        /// and stop 5e-4 pick the range for 1e-3.
        /// </summary>
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetStart() { return SetupIntrinsic.CreateQualifiedDouble(cs.Start, cs.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance) ? GetStartRange().Resolution : GetRange().Resolution); }
        protected override void SetStart(Agilent.B1500.DataModels.IQualifiedDouble value) { cs.Start = VerifySource(value == null ? Default.Start : value.Value); }

        protected override Agilent.B1500.DataModels.IQualifiedDouble GetStop() { return SetupIntrinsic.CreateQualifiedDouble(cs.Stop, cs.Scale is ExponentialSeries || !SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance) ? GetStopRange().Resolution : GetRange().Resolution); }
        protected override void SetStop(Agilent.B1500.DataModels.IQualifiedDouble value) { cs.Stop = VerifySource(value == null ? Default.Stop : value.Value); }

        protected override Agilent.B1500.DataModels.IQualifiedDouble GetCompliance()
        {
            // With power compliance off, Traits builds an auto-ranging voltage value; otherwise
            // the compliance is wrapped with zero resolution.
            return SetupIntrinsic.IsPwrCmpOff(cs.PowerCompliance) ? Traits.CreateAutoRangingVsValue(cs.Compliance) : SetupIntrinsic.CreateQualifiedDouble(cs.Compliance, 0, false);
        }
        protected override void SetCompliance(Agilent.B1500.DataModels.IQualifiedDouble value) { cs.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value); }
        protected override double GetComplianceLimit()
        {
            // The limit is the maximum voltage at the default start current, not at the current
            // sweep values.
            return Traits.GetMaxVsFor(Default.Start);
        }

        protected override Agilent.B1500.DataModels.IQualifiedDouble GetPowerCompliance() { return SetupIntrinsic.CreatePwrCmp(Smu, cs.PowerCompliance); }
        /// <summary>
        /// Intentionally empty, so power compliance cannot be changed through this setter.
        /// </summary>
        protected override void SetPowerCompliance(Agilent.B1500.DataModels.IQualifiedDouble value) { }

        SmuIsRanging GetRanging() { return cs.Ranging; }
        void SetRanging(SmuIsRanging value) { cs.Ranging = value; }

        /// <summary>
        /// If Traits rejects the ranging and magnitude pair, auto ranging at the maximum current
        /// for 0 is used instead of throwing.
        /// </summary>
        SmuIsRange GetRange()
        {
            try { return Traits.GetIsRange(cs.Ranging, System.Math.Max(System.Math.Abs(cs.Start), System.Math.Abs(cs.Stop))); }
            catch { return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0)); }
        }
        SmuIsRange GetStartRange()
        {
            try { return Traits.GetIsRange(cs.Ranging, cs.Start); }
            catch { return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0)); }
        }
        SmuIsRange GetStopRange()
        {
            try { return Traits.GetIsRange(cs.Ranging, cs.Stop); }
            catch { return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0)); }
        }

        double VerifySource(double value)
        {
            // The 1.0000001 factor tolerates rounding just above the limit, e.g. a limit of 0.1
            // accepts up to 0.10000001.
            if (System.Math.Abs(value) > Traits.GetMaxIsFor(Default.Start) * 1.0000001)
            {
                throw new SmuISrcOutOfRangeException(Traits.Qualifier.Name, Traits.GetMaxIsFor(Default.Start));
            }
            return value;
        }

        double VerifyCompliance(double value)
        {
            if (System.Math.Abs(value) > Traits.GetMaxVsFor(Default.Start) * 1.0000001)
            {
                throw new SmuVCmpOutOfRangeException(Traits.Qualifier.Name, Traits.GetMaxVsFor(Default.Start));
            }
            return value;
        }

        double VerifyPowerCompliance(double value)
        {
            return value;
        }

        void AssertPowerInRange()
        {
            // A positive power compliance skips this check; otherwise the voltage compliance must
            // fit the smaller of the maximum voltages allowed at the start and stop currents.
            if (cs.PowerCompliance > 0) return;

            double maxVCmp = System.Math.Min(Traits.GetMaxVsFor(cs.Start), Traits.GetMaxVsFor(cs.Stop));
            if (System.Math.Abs(cs.Compliance) > maxVCmp * 1.0000001)
            {
                throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, maxVCmp);
            }
        }

        void AssertLogSweepPolarityConsistency(SweepMode mode)
        {
            if (!(mode is LogSweepMode)) return;

            // A product of zero or less means an endpoint is zero or the signs differ, e.g. 1e-6
            // to 1e-3 passes while -1e-6 to 1e-3 throws.
            if (cs.Start * cs.Stop <= 0)
            {
                throw new SmuLogSweepPolarityException();
            }
        }

        #endregion

        #endregion
    }
}
