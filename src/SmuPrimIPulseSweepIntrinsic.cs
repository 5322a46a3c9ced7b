/*
 * Models a pulsed current sweep on a primary SMU channel, optionally paired with a sync channel
 * that follows it with a DC current sweep, and turns the setup into per-channel command lists.
 * Settings live in two private structs, one per channel, which the base-class getter and setter
 * overrides read and write while checking magnitudes against the channel traits. Inspect reads
 * every value back through its getter, derives the sync start and stop from the primary peaks, and
 * runs all range and power checks. ToCommands uses the stored values as they are, so the sync
 * sweep reflects the last Inspect or setter call. Scale and locus together select a linear or log
 * sweep mode, and an exponential scale recomputes the step count whenever a peak changes.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <!--<seealso cref="ISmuIPulseSweepIntrinsic"/>-->
    public class SmuPrimIPulseSweepIntrinsic : SmuISweepIntrinsic, ISmuIPulseIntrinsic
    {
        /// <summary>
        /// ClipStep keeps every step count written through SetStep within MinStep..MaxStep.
        /// </summary>
        private const int MinStep = 1;
        private const int MaxStep = 2500;
        /// <summary>
        /// Primary-channel pulse settings: the mode, ranging, base, peaks, step count and
        /// compliances.
        /// </summary>
        private Primary primary;
        /// <summary>
        /// Sync-channel DC sweep settings, which share the primary step count and mode when
        /// commands are built.
        /// </summary>
        private Secondary secondary;
        /// <summary>
        /// Current sweep scale. It decides whether SetLocus and SetScale pick log or linear modes,
        /// and whether RecalcStep derives the step count.
        /// </summary>
        private Series scale;

        /// <!--<overloads>
        /// <summary>
        /// Creates a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class.
        /// </summary>
        /// </overloads>-->
        public SmuPrimIPulseSweepIntrinsic()
            : this(new VirtualSmu(), null) {
        }
        /// <!--<summary>
        /// Creates a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class
        /// corresponding to a simple pulsed DC source: the synchronization SMU is Null.
        /// </summary>
        ///
        /// <param name="primSmu">
        /// The primary target of the current pulsed sweep.
        /// </param>-->
        public SmuPrimIPulseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null) {
        }
        /// <!--<summary>
        /// Creates a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class.
        /// </summary>
        ///
        /// <param name="primSmu">
        /// The primary target of the current pulsed sweep.
        /// </param>
        ///
        /// <param name="syncSmu">
        /// The synchronization source for <paramref name="primSmu"/>, which is
        /// <see cref="VirtualSmu.Null"/> if the current pulsed sweep represents a
        /// simple pulsed DC source.
        /// </param>-->
        public SmuPrimIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu) {
            // PulseBase is not set here, so it keeps the struct default of 0, which matches
            // Default.PulseBase.
            this.primary.Mode = Default.Mode;
            this.primary.Step = 101;
            // Ranging comes explicitly from the base Default class, while Mode and Scale come from
            // the nested Default below.
            this.primary.Ranging = this.secondary.Ranging = SmuISweepIntrinsic.Default.Ranging;
            // Both channels start their sweeps at 0, and both stop at 100e-6, on the next line.
            this.primary.PulsePeakStart = this.secondary.Start = 0;
            this.primary.PulsePeakStop = this.secondary.Stop = 100e-6;
            this.primary.Compliance = this.secondary.Compliance = 1;
            this.primary.PowerCompliance = this.secondary.PowerCompliance = 0;
            this.scale = Default.Scale;
        }
        /// <!--<summary>
        /// Creates a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class
        /// that is a copy of the specified pulsed sweep.
        /// </summary>
        ///
        /// <param name="x">The pulsed sweep whose content is copied into the new class.
        ///                 If x is another descendant of <see cref="SmuISweepIntrinsic"/>
        ///                 then certain fields may simply be ignored (if cannot be copied)</param>
        ///
        /// <remarks>
        /// The match between field types is perfect in this case, there are only
        /// field name differences.
        /// </remarks>
        /// </summary>-->
        public SmuPrimIPulseSweepIntrinsic(SmuISweepIntrinsic x)
            : base(x) {
            // Any locus other than DoubleLocus maps to a single linear sweep. Log modes are not
            // carried over here.
            this.primary.Mode = x.Mode.Locus.Equals(SweepMode.DoubleLocus) ?
                LinearSweepMode.Double : LinearSweepMode.Single;
            // The step count is copied as is, without passing through ClipStep.
            this.primary.Step = x.Step;
            // This is the primary-side interface view of x. Each value below goes through its
            // verifying setter, and a value that fails the check falls back to the default used by
            // the main constructor instead of aborting the copy.
            ISmuPrimISweepIntrinsic pr = x;
            try {
                SetPrimRanging(pr.Ranging);
            } catch { this.primary.Ranging = Default.Ranging; }
            try {
                SetPrimStart(pr.Start);
            } catch { this.primary.PulsePeakStart = 0; }
            try {
                SetPrimStop(pr.Stop);
            } catch { this.primary.PulsePeakStop = 100e-6; }
            try {
                SetPrimCompliance(pr.Compliance);
            } catch { this.primary.Compliance = 1; }
            // This is the sync-side interface view of x, copied under the same try-or-default rule
            // as the primary settings.
            ISmuSyncISweepIntrinsic ss = x;
            try {
                SetSyncRanging(ss.Ranging);
            } catch { this.secondary.Ranging = Default.Ranging; }
            try {
                SetSyncStart(ss.Start);
            } catch { this.secondary.Start = 0; }
            try {
                SetSyncStop(ss.Stop);
            } catch { this.secondary.Stop = 100e-6; }
            try {
                SetSyncCompliance(ss.Compliance);
            } catch { this.secondary.Compliance = 1; }
            try {
                SetSyncPowerCompliance(ss.PowerCompliance);
            } catch { this.secondary.PowerCompliance = 0; }
            // Scale is assigned last, after the peaks are already in place.
            Scale = x.Scale;
        }
        /// <!--<summary>
        /// Creates a new instance of the <see cref="SmuPrimIPulseSweepIntrinsic"/> class
        /// that is a copy of the specified pulsed sweep.
        /// </summary>
        ///
        /// <param name="x">The pulsed sweep whose content is copied into the new instance.</param>-->
        protected SmuPrimIPulseSweepIntrinsic(SmuPrimIPulseSweepIntrinsic x)
            : base(x) {
            // Primary and Secondary are structs, so these assignments copy the field values. Later
            // changes to the clone's structs do not affect x.
            this.primary = x.primary;
            this.secondary = x.secondary;
            this.scale = x.scale;
        }
        /// <!--<inheritdoc />-->
        [System.Xml.Serialization.XmlIgnore]
        public override SmuTraits PrimTraits {
            // Each read wraps the base traits in a new PulsedSmuTraits object, so the pulsed
            // limits below always come from a fresh wrapper.
            get { return new PulsedSmuTraits(base.PrimTraits); }
        }
        /// <!--<inheritdoc/>-->
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble/*!*/ PulseBase {
            // The value is wrapped with the resolution of the current primary source range. The
            // setter passes through VerifyPrimBase.
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }
        /// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
        public double PulseBaseIO { get { return primary.PulseBase; } set { primary.PulseBase = value; } }

        /// <!--<inheritdoc />-->
        public override object Clone() {
            // The protected copy constructor duplicates both setting structs and the scale.
            return new SmuPrimIPulseSweepIntrinsic(this);
        }
        /// <!--<inheritdoc />-->
        public override SmuISweepIntrinsic Inspect() {
            // pulse base vs. i/v limit
            VerifyPrimBase(primary.PulseBase = GetPulseBase().Value);
            // Each value is stored as the getter returns it, wrapped at the current range
            // resolution, and then checked. Base, start and stop all decide that range, which is
            // why base is handled first.
            VerifyPrimPeak(primary.PulsePeakStart = GetPrimStart().Value);
            VerifyPrimPeak(primary.PulsePeakStop = GetPrimStop().Value);
            VerifyPrimCompliance(primary.Compliance = GetPrimCompliance().Value);
            // The compliance must also fit the voltage limit at the base and at both peaks.
            AssertPrimPowerInRange();
            // The sync checks run only when a sync channel exists. SetSyncDomain overwrites any
            // sync start and stop set earlier.
            if (!SyncSmu.Channel.Equals(Channel.Null)) {
                SetSyncDomain();
                VerifySyncSource(secondary.Start = GetSyncStart().Value);
                VerifySyncSource(secondary.Stop = GetSyncStop().Value);
                VerifySyncCompliance(secondary.Compliance = GetSyncCompliance().Value);
                VerifySyncPowerCompliance(secondary.PowerCompliance = GetSyncPowerCompliance().Value);
                AssertSyncPowerInRange();
            }
            // The instance itself is returned after it has been updated in place.
            return this;
        }
        /// <!--<inheritdoc />-->
        public override ICommand[][] ToCommands() {
            // The base checks run before any command object is created.
            AssertPrimKeepingResolution();
            //check compliance vs peak&base
            double cmp = primary.Compliance;
            // The voltage compliance is checked against the peak start, the peak stop and the
            // pulse base together.
            SetupIntrinsic.AssertVCmpInRange(cmp, primary.PulsePeakStart, primary.PulsePeakStop, primary.PulseBase);

            // A double locus sweeps out and back, so it needs twice the triggers. For example,
            // Step 101 with a double locus gives 202 trigger counts; a single locus gives 101.
            int step = primary.Step
                * (primary.Mode.Locus == SweepMode.SingleLocus ? 1 : 2);
            SourFuncTrigContOn sourFuncTrigCont = new SourFuncTrigContOn();
            OutpHcapOff outpHcap = new OutpHcapOff();
            SourFuncModeCurr sourFuncMode = new SourFuncModeCurr();

            // The primary channel uses a pulse shape, with the pulse base as its immediate level.
            SourFuncShapPuls sourFuncShap = new SourFuncShapPuls();
            SourCurrRangAuto sourCurrRang = new SourCurrRangAuto();
            SourCurrRangAutoLlimMin sourCurrRangAutoLim = new SourCurrRangAutoLlimMin();
            // The immediate source level is the pulse base. The sweep start and stop below are the
            // peak values.
            SourCurrImm sourCurrImm = new SourCurrImm {
                Source = primary.PulseBase
            };
            SourCurrStar sourCurrStar = new SourCurrStar {
                Start = primary.PulsePeakStart
            };
            SourCurrStop sourCurrStop = new SourCurrStop {
                Stop = primary.PulsePeakStop
            };
            // Points is the per-leg step count. The doubling for a double locus is applied only to
            // the trigger count.
            SourCurrPoin sourCurrPoin = new SourCurrPoin {
                Points = primary.Step
            };
            SourCurrModeSwe sourCurrMode = new SourCurrModeSwe();
            SourSweSpac sourSweSpac = new SourSweSpac {
                Mode = primary.Mode
            };
            SourSweSta sourSweSta = new SourSweSta {
                Mode = primary.Mode
            };
            SourSweRang sourSweRang = new SourSweRang {
                Mode = SweepRangingModes.Auto
            };
            SensVoltProt sensVoltProt = new SensVoltProt {
                Protection = primary.Compliance
            };
            ArmTranCoun armTranCoun = new ArmTranCoun {
                Count = 1
            };
            TrigTranCoun trigTranCoun = new TrigTranCoun {
                Count = step
            };

            // The sync channel gets the same command set, except that its shape is DC and its
            // values come from the secondary struct.
            SourFuncTrigContOn sourFuncTrigContSync = new SourFuncTrigContOn();
            OutpHcapOff outpHcapSync = new OutpHcapOff();
            SourFuncModeCurr sourFuncModeSync = new SourFuncModeCurr();

            SourFuncShapDC sourFuncShapSync = new SourFuncShapDC();
            SourCurrRangAuto sourCurrRangSync = new SourCurrRangAuto();
            SourCurrRangAutoLlimMin sourCurrRangAutoLimSync = new SourCurrRangAutoLlimMin();
            // The sync immediate level is the sweep start, because a DC source has no separate
            // base.
            SourCurrImm sourCurrImmSync = new SourCurrImm {
                Source = secondary.Start
            };
            SourCurrStar sourCurrStarSync = new SourCurrStar {
                Start = secondary.Start
            };
            SourCurrStop sourCurrStopSync = new SourCurrStop {
                Stop = secondary.Stop
            };
            // The sync point count comes from the primary step count, so both channels sweep the
            // same number of points.
            SourCurrPoin sourCurrPoinSync = new SourCurrPoin {
                Points = primary.Step
            };
            SourCurrModeSwe sourCurrModeSync = new SourCurrModeSwe();
            // The sync channel also takes the primary mode, so its locus and spacing follow the
            // primary sweep.
            SourSweSta sourSweStaSync = new SourSweSta {
                Mode = primary.Mode
            };
            SourSweSpac sourSweSpacSync = new SourSweSpac {
                Mode = primary.Mode
            };
            SourSweRang sourSweRangSync = new SourSweRang {
                Mode = SweepRangingModes.Auto
            };
            SensVoltProt sensVoltProtSync = new SensVoltProt {
                Protection = secondary.Compliance
            };
            ArmTranCoun armTranCounSync = new ArmTranCoun {
                Count = 1
            };
            TrigTranCoun trigTranCounSync = new TrigTranCoun {
                Count = step
            };

            // Every primary command is bound to the primary channel before the list is placed into
            // its frame slot.
            sourFuncTrigCont.Channel = outpHcap.Channel = sourFuncMode.Channel = sourFuncShap.Channel
                = sourCurrRang.Channel = sourCurrRangAutoLim.Channel
                = sourCurrImm.Channel = sourCurrStar.Channel = sourCurrStop.Channel = sourCurrPoin.Channel
                = sourCurrMode.Channel = sourSweSpac.Channel = sourSweSta.Channel
                = sourSweRang.Channel = sensVoltProt.Channel = armTranCoun.Channel
                = trigTranCoun.Channel = PrimSmu.Channel;
            // The sync commands are always bound, even when the sync channel is Null. They are
            // used only if the condition below holds.
            sourFuncTrigContSync.Channel = outpHcapSync.Channel = sourFuncModeSync.Channel = sourFuncShapSync.Channel
                = sourCurrRangSync.Channel = sourCurrRangAutoLimSync.Channel
                = sourCurrImmSync.Channel = sourCurrStarSync.Channel = sourCurrStopSync.Channel = sourCurrPoinSync.Channel
                = sourCurrModeSync.Channel = sourSweSpacSync.Channel = sourSweStaSync.Channel
                = sourSweRangSync.Channel = sensVoltProtSync.Channel = armTranCounSync.Channel
                = trigTranCounSync.Channel = SyncSmu.Channel;
            // There is one slot per frame, indexed by Channel.FrameIndex. Slots with no channel
            // stay null.
            ICommand[][] commands = new ICommand[4][];
            // Commands sit in the slot in this list order, not in the order they were created.
            commands[PrimSmu.Channel.FrameIndex] =
                new ICommand[] {
                    sourFuncTrigCont, sourFuncShap, sourCurrRang, sourCurrRangAutoLim,
                    sourCurrImm, sourCurrStar, sourCurrStop, sourCurrPoin,
                    sourCurrMode, sourSweSpac, sourSweSta, sourSweRang, sensVoltProt,
                    outpHcap, sourFuncMode, armTranCoun, trigTranCoun
                };
            // The sync list is added only when a sync channel exists and is a different channel.
            // If the sync channel were the primary one, its list would redo the primary channel in
            // the same slot.
            if (!SyncSmu.Channel.Equals(Channel.Null) && !PrimSmu.Channel.Equals(SyncSmu.Channel))
                AddToFrame(commands, SyncSmu.Channel.FrameIndex,
                    new ICommand[] {
                        sourFuncTrigContSync, sourFuncShapSync, sourCurrRangSync, sourCurrRangAutoLimSync,
                        sourCurrImmSync, sourCurrStarSync, sourCurrStopSync, sourCurrPoinSync,
                        sourCurrModeSync, sourSweSpacSync, sourSweStaSync, sourSweRangSync, sensVoltProtSync,
                        outpHcapSync, sourFuncModeSync, armTranCounSync, trigTranCounSync
                    });
            return commands;
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Mode property</value>-->
        protected override SweepMode GetMode() {
            // The sweep mode carries both the locus and the linear or log family.
            return primary.Mode;
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Locus property</value>-->
        protected override IDescriptor GetLocus() {
            return primary.Mode.Locus;
        }
        protected override void SetLocus(IDescriptor value) {
            // Returns early when the locus already matches, so the current family stays unchanged.
            if (primary.Mode.Locus.Equals(value)) return;
            // The scale picks the family. For example, with an exponential scale, a DoubleLocus
            // value gives LogSweepMode.Double.
            if (this.scale is ExponentialSeries)
                primary.Mode = LogSweepMode.Double.Locus.Equals(value) ?
                    LogSweepMode.Double : LogSweepMode.Single;
            else
                primary.Mode = LinearSweepMode.Double.Locus.Equals(value) ?
                    LinearSweepMode.Double : LinearSweepMode.Single;
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Scale property</value>-->
        protected override Series GetScale() {
            return scale;
        }
        protected override void SetScale(Series value) {
            // The current locus is kept and only the family changes to match the new scale.
            if (value is LinearSeries) {
                primary.Mode = LinearSweepMode.Double.Locus.Equals(primary.Mode.Locus) ?
                    LinearSweepMode.Double : LinearSweepMode.Single;
                this.scale = value;
            }
            else if (value is ExponentialSeries) {
                primary.Mode = LogSweepMode.Double.Locus.Equals(primary.Mode.Locus) ?
                    LogSweepMode.Double : LogSweepMode.Single;
                this.scale = value;
            }
            else {
                // A null or unknown series falls back to a single linear sweep with the linear
                // scale.
                primary.Mode = LinearSweepMode.Single;
                this.scale = SweepScale.Linear;
            }
            // For an exponential scale, the step count is then derived from the peaks.
            RecalcStep();
        }
        protected override SeriesSet GetScales() {
            // This returns the fixed set of scales the sweep offers, whatever scale is current.
            return SweepScale.Set;
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Step property</value>-->
        protected override int GetStep() {
            return primary.Step;
        }
        private int ClipStep(int value) {
            // Values are clamped, not rejected. For example, 0 becomes 1 and 3000 becomes 2500.
            return Math.Max(MinStep, Math.Min(MaxStep, value));
        }
        protected override void SetStep(int value) {
            primary.Step = ClipStep(value);
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Ranging property</value>-->
        protected override SmuIsRanging GetPrimRanging() {
            return primary.Ranging;
        }
        protected override void SetPrimRanging(SmuIsRanging value) {
            primary.Ranging = value;
        }
        /// <!--<inheritdoc/>-->
        protected override SmuIsRangingSet GetPrimRangings() {
            // The allowed rangings come from the pulsed traits wrapper, not from the base traits.
            return PrimTraits.IsRangings;
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Start property</value>-->
        protected override IQualifiedDouble/*!*/ GetPrimStart() {
            // The value is reported at the resolution of the range that covers the base and both
            // peaks.
            return SetupIntrinsic.CreateQualifiedDouble(primary.PulsePeakStart,
                GetPrimSourceRange().Resolution);
        }
        protected override void SetPrimStart(IQualifiedDouble value) {
            // A null value sets the start to 0. An out-of-range value throws before anything is
            // stored, and the step count is recalculated afterward.
            primary.PulsePeakStart = VerifyPrimPeak(value == null ? 0 : value.Value);
            RecalcStep();
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Stop property</value>-->
        protected override IQualifiedDouble/*!*/ GetPrimStop() {
            return SetupIntrinsic.CreateQualifiedDouble(primary.PulsePeakStop,
                GetPrimSourceRange().Resolution);
        }
        protected override void SetPrimStop(IQualifiedDouble value) {
            // A null value sets the stop to 100e-6, the same default the constructors use.
            primary.PulsePeakStop = VerifyPrimPeak(value == null ? 100e-6 : value.Value);
            RecalcStep();
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Compliance property</value>-->
        protected override IQualifiedDouble/*!*/ GetPrimCompliance() {
            // The value is qualified against auto ranging for the stored compliance.
            return PrimTraits.CreateAutoRangingVsValue(primary.Compliance);
        }
        protected override void SetPrimCompliance(IQualifiedDouble value) {
            // A null value sets the compliance to 1. Values above the pulsed voltage-compliance
            // limit throw.
            primary.Compliance = VerifyPrimCompliance(value == null ? 1 : value.Value);
        }
        /// <!--<inheritdoc/>-->
        protected override double GetPrimComplianceLimit() {
            // The limit is evaluated at a peak of 0, the same figure VerifyPrimCompliance checks
            // against.
            return PrimTraits.GetMaxVComplianceForIPulsePeak(0);
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.PowerCompliance property</value>-->
        protected override IQualifiedDouble/*!*/ GetPrimPowerCompliance() {
            // The primary power compliance is always reported as 0 with the false flag, whatever
            // the stored field holds.
            return SetupIntrinsic.CreatePwrCmp(PrimSmu, 0, false);
        }
        protected override void SetPrimPowerCompliance(IQualifiedDouble value) {
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Ranging property</value>-->
        protected override SmuIsRanging GetSyncRanging() {
            return secondary.Ranging;
        }
        protected override void SetSyncRanging(SmuIsRanging value) {
            secondary.Ranging = value;
        }
        /// <!--<inheritdoc/>-->
        protected override SmuIsRangingSet GetSyncRangings() {
            // The sync rangings come from SyncTraits, not from the pulsed wrapper.
            return SyncTraits.IsRangings;
        }
        protected override void SetSyncDomain() {
            // The sync sweep follows the primary peaks linearly, using the base offset and ratio.
            // For example, offset 0 and ratio 2 turn peaks 0..100e-6 into 0..200e-6.
            secondary.Start = this.offset + this.ratio * primary.PulsePeakStart;
            secondary.Stop = this.offset + this.ratio * primary.PulsePeakStop;
        }
        protected override SmuIsRange GetSyncSourceRange() {
            try {
                // The range has to cover the larger magnitude of the sync start and stop.
                return SyncTraits.GetIsRange(secondary.Ranging,
                    Math.Max(Math.Abs(secondary.Start), Math.Abs(secondary.Stop)));
            } catch {
                // When the range lookup throws, the auto range for the value that GetMaxIsFor(0)
                // returns is used, so the getters still return a value.
                return SyncTraits.GetIsRange(SmuIsRanging.IsAuto, SyncTraits.GetMaxIsFor(0));
            }
        }
        protected override IQualifiedDouble/*!*/ GetSyncStart() {
            return SetupIntrinsic.CreateQualifiedDouble(secondary.Start, GetSyncSourceRange().Resolution);
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Stop property</value>-->
        protected override IQualifiedDouble/*!*/ GetSyncStop() {
            return SetupIntrinsic.CreateQualifiedDouble(secondary.Stop, GetSyncSourceRange().Resolution);
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.Compliance property</value>-->
        protected override IQualifiedDouble/*!*/ GetSyncCompliance() {
            // When power compliance is off, the compliance is qualified against auto ranging.
            // Otherwise it is returned as a plain value with the false flag.
            return SetupIntrinsic.IsPwrCmpOff(secondary.PowerCompliance) ?
                SyncTraits.CreateAutoRangingVsValue(secondary.Compliance) :
                SetupIntrinsic.CreateQualifiedDouble(secondary.Compliance, 0, false);
        }
        protected override void SetSyncCompliance(IQualifiedDouble value) {
            // A null value sets the sync compliance to 1. The check is against
            // SyncTraits.GetMaxVsFor(0).
            secondary.Compliance = VerifySyncCompliance(value == null ? 1 : value.Value);
        }
        /// <!--<value>Passes underlying SmuISweepIntrinsic.PowerCompliance property</value>-->
        protected override IQualifiedDouble/*!*/ GetSyncPowerCompliance() {
            return SetupIntrinsic.CreatePwrCmp(SyncSmu, secondary.PowerCompliance);
        }
        protected override void SetSyncPowerCompliance(IQualifiedDouble value) {
            // A null value sets the power compliance to 0, which AssertSyncPowerInRange treats as
            // a case to check.
            secondary.PowerCompliance = VerifySyncPowerCompliance(value == null ? 0 : value.Value);
        }
        private void SetSyncStart(IQualifiedDouble value) {
            // The sync start is stored unchecked. VerifySyncSource checks it only during Inspect,
            // after SetSyncDomain has replaced it.
            secondary.Start = value == null ? 0 : value.Value;
        }
        private void SetSyncStop(IQualifiedDouble value) {
            // A null value gives the same 100e-6 default as the primary stop.
            secondary.Stop = value == null ? 100e-6 : value.Value;
        }
        private SmuIsRange GetPrimSourceRange() {
            try {
                // The range has to hold the largest magnitude among the peaks and the base. For
                // example, a start of -50e-6, a stop of 20e-6 and a base of 80e-6 gives 80e-6.
                double range = Math.Max(Math.Abs(primary.PulsePeakStart), Math.Abs(primary.PulsePeakStop));
                return PrimTraits.GetPulsedIsRange(primary.Ranging,
                    Math.Max(range, Math.Abs(primary.PulseBase)));
            } catch {
                // If no range fits, the auto range for the value that GetMaxIsFor(0) returns is
                // used instead of throwing.
                return PrimTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, PrimTraits.GetMaxIsFor(0));
            }
        }
        private IQualifiedDouble GetPulseBase() {
            return SetupIntrinsic.CreateQualifiedDouble(primary.PulseBase,
                GetPrimSourceRange().Resolution);
        }
        private void SetPulseBase(IQualifiedDouble value) {
            // A null value takes Default.PulseBase, which is 0. The value must pass the pulse-base
            // limit.
            primary.PulseBase = VerifyPrimBase(value == null ? Default.PulseBase : value.Value);
        }
        private void RecalcStep() {
            // Only an exponential scale derives the step count from the start and stop. A linear
            // scale keeps the step count that was set.
            if (this.scale is ExponentialSeries) {
                ExponentialSeries exp = (ExponentialSeries)this.scale;
                primary.Step = exp.CalcSampleCount(primary.PulsePeakStart, primary.PulsePeakStop);
            }
        }
        /// <!--<summary>Validates the specified harmonized source value.</summary>
        ///
        /// <exception
        /// 	cref="SmuISrcOutOfRangeException">
        /// 	value is out of the smu primary channel range.
        /// <exception/>
        ///
        /// <exception
        /// 	cref="Smu.AssertMatchedIndividualTargetSyncAndSweepException">
        /// 	partner is out of the smu range.
        /// <exception/>-->
        private double VerifyPrimBase(double value) {
            // assert primary within range
            double maxSrc = PrimTraits.GetMaxIPulseBaseForVCompliance(0);
            // The 1e-7 relative margin accepts rounding just above the limit. For example, with a
            // limit of 0.1, values up to 0.10000001 pass.
            if (Math.Abs(value) > maxSrc * (1 + 1e-7))
                throw new SmuISrcOutOfRangeException(PrimTraits.Qualifier.Name, maxSrc);
            return value;
        }
        private double VerifyPrimPeak(double value) {
            // Peaks have their own limit, separate from the base limit checked in VerifyPrimBase.
            double maxSrc = PrimTraits.GetMaxIPulsePeakForVCompliance(0);
            if (Math.Abs(value) > maxSrc * (1 + 1e-7))
                throw new SmuISrcOutOfRangeException(PrimTraits.Qualifier.Name, maxSrc);
            return value;
        }
        private double VerifyPrimCompliance(double value) {
            // The same limit applies here that GetPrimComplianceLimit reports.
            double maxSrc = PrimTraits.GetMaxVComplianceForIPulsePeak(0);
            if (Math.Abs(value) > maxSrc * (1 + 1e-7))
                throw new SmuVCmpOutOfRangeException(PrimTraits.Qualifier.Name, maxSrc);
            return value;
        }
        private double VerifySyncSource(double value) {
            // The sync source is limited as a DC current, not as a pulse.
            double maxSrc = SyncTraits.GetMaxIsFor(0);
            if (Math.Abs(value) > maxSrc * (1 + 1e-7))
                throw new SmuISrcOutOfRangeException(SyncTraits.Qualifier.Name, maxSrc);
            return value;
        }
        private double VerifySyncCompliance(double value) {
            // The sync compliance is a voltage, limited by the traits maximum voltage at 0.
            double maxSrc = SyncTraits.GetMaxVsFor(0);
            if (Math.Abs(value) > maxSrc * (1 + 1e-7))
                throw new SmuVCmpOutOfRangeException(SyncTraits.Qualifier.Name, maxSrc);
            return value;
        }
        private double VerifySyncPowerCompliance(double value) {
            return value;
        }
        private void AssertPrimIPulsePolarityConsistency() {
        }
        /// <!--<seealso cref="SmuPrimIPulseSweepIntrinsic.SetPrimPowerCompliance(IQualifiedDouble)"/>-->
        private void AssertPrimPowerInRange() {
            // The voltage a channel can give depends on the current it sources, so the strictest
            // of the three operating points is used. These are the peak start, the peak stop and
            // the pulse base (next line).
            double maxSrc = Math.Min(PrimTraits.GetMaxVsFor(primary.PulsePeakStart),
                PrimTraits.GetMaxVsFor(primary.PulsePeakStop));
            maxSrc = Math.Min(maxSrc, PrimTraits.GetMaxVsFor(primary.PulseBase));
            // Throws when the compliance magnitude is above that strictest limit, after allowing
            // the same 1e-7 margin.
            if (Math.Abs(primary.Compliance) > maxSrc * (1 + 1e-7))
                throw new SmuVCmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, maxSrc);
        }
        /// <!--<seealso cref="SmuPrimIPulseSweepIntrinsic.SetSyncPowerCompliance(IQualifiedDouble)"/>-->
        private void AssertSyncPowerInRange() {
            // compliance vs power compliance
            if (secondary.PowerCompliance > 0)
                return;
            // This is reached only when power compliance is 0 or negative. The compliance must
            // then fit the voltage limit at both sync endpoints.
            double maxSrc = Math.Min(SyncTraits.GetMaxVsFor(secondary.Start),
                SyncTraits.GetMaxVsFor(secondary.Stop));
            if (Math.Abs(secondary.Compliance) > maxSrc * (1 + 1e-7))
                throw new SmuVCmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, maxSrc);
        }

        public class Default : SmuISweepIntrinsic.Default
        {
            /// <summary>
            /// Used by SetPulseBase when it is given null.
            /// </summary>
            public const double PulseBase = 0;
            /// <summary>
            /// Mode and Scale hide the base Default members of the same names for this class's
            /// constructor.
            /// </summary>
            public static readonly LinearSweepMode Mode = LinearSweepMode.Single;
            public static readonly Series Scale = SweepScale.Linear;
            public Default() { }
        }

        /// <summary>
        /// The fields are read and written directly by the setters, by Inspect and by ToCommands.
        /// </summary>
        private struct Primary
        {
            /// <summary>
            /// Holds both the locus and the linear or log family, which are kept consistent with
            /// the scale field.
            /// </summary>
            public SweepMode Mode;
            public SmuIsRanging Ranging;
            // a SMU source can only be set up with a pulse-base parameter
            // and two (or more, depending on the locus) peak values.
            public double PulseBase;
            /// <summary>
            /// ToCommands sends these peak values as the sweep start and stop.
            /// </summary>
            public double PulsePeakStart;
            public double PulsePeakStop;
            /// <summary>
            /// This is the per-leg point count, 1 to 2500 when set through SetStep.
            /// </summary>
            public int Step;
            public double Compliance;
            /// <summary>
            /// The primary power compliance getter does not use this field. It returns 0
            /// regardless.
            /// </summary>
            public double PowerCompliance;
        }

        private struct Secondary
        {
            /// <summary>
            /// Sync-channel settings. Inspect rewrites Start and Stop from the primary peaks.
            /// </summary>
            public SmuIsRanging Ranging;
            /// <summary>
            /// The immediate level, and the sweep start, for the sync DC sweep.
            /// </summary>
            public double Start;
            public double Stop;
            public double Compliance;
            /// <summary>
            /// A value above 0 skips the sync power-range check, and it also changes how
            /// GetSyncCompliance qualifies the compliance.
            /// </summary>
            public double PowerCompliance;
        }
    }
}
