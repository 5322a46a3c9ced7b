/*
 * Models a current-sourced staircase sweep on a primary SMU, with an optional synchronous SMU, and
 * turns the settings into per-frame instrument command lists. Sweep settings live in two
 * value-type records, primary and secondary, plus the scale series. The base class reaches them
 * through the overridden getter and setter policies. Inspect writes back the qualified values,
 * recomputes the secondary start and stop from the primary through SetSyncDomain, and checks
 * limits and log-sweep polarity. ToCommands then builds an array of four frames indexed by each
 * channel's FrameIndex.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIStaircaseSweepIntrinsic : SmuISweepIntrinsic
    {
        #region static
        /// <summary>
        /// Bounds used by ClipStep for step counts set through SetStep; for example 0 becomes 1 and
        /// 3000 becomes 2500.
        /// </summary>
        private const int MinStep = 1;
        private const int MaxStep = 2500;
        /// <summary>
        /// Defaults specific to this sweep: a linear single sweep on a linear scale. Ranging comes
        /// from the inherited SmuISweepIntrinsic.Default.
        /// </summary>
        public class Default : SmuISweepIntrinsic.Default
        {
            public Default()
            {
            }

            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            public static readonly Series Scale = SweepScale.Linear;
        }
        #endregion

        /// <summary>
        /// Builds an instance on a new VirtualSmu with no synchronous SMU, so the full defaults are
        /// applied through the two-SMU constructor.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic()
            :this
            (
                (Smu)new VirtualSmu(),
                null
            )
        {
        }

        public SmuIStaircaseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
        }

        /// <summary>
        /// Seeds both records with the same defaults except Mode and Step, which exist only on
        /// primary because the sync channel reuses them in ToCommands. PowerCompliance 0 marks
        /// power compliance as off, which in turn enables the power-range checks in Inspect.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            // Apply default values of components.
            primary.Mode = Default.Mode;
            // Default point count; ToCommands turns it into a trigger count of 101 for a single
            // sweep and 202 for a double sweep.
            primary.Step = 101;
            primary.Ranging
            = secondary.Ranging
            = Default.Ranging;

            primary.Start
            = secondary.Start
            = 0d;

            primary.Stop
            = secondary.Stop
            = 0.0001;

            primary.Compliance
            = secondary.Compliance
            = 1d;

            primary.PowerCompliance
            = secondary.PowerCompliance
            = 0d; // Off

            scale = Default.Scale;
        }

        /// <summary>
        /// Converts another sweep intrinsic into this type. Each setting goes through its setter
        /// inside its own try/catch, so one invalid value falls back to the default used by the
        /// two-SMU constructor without blocking the rest.
        /// </summary>
        public SmuIStaircaseSweepIntrinsic(SmuISweepIntrinsic x)
            :base(x)
        {
            // Set the primary source.
            primary.Mode = x.Mode;
            primary.Step = x.Step;

            // A hard cast outside any try block, so an x that does not implement
            // ISmuPrimISweepIntrinsic makes this constructor throw InvalidCastException.
            var prim = (ISmuPrimISweepIntrinsic)x;

            try
            {
                // SetPrimRanging stores the value without checks; the catch only matters if
                // reading prim.Ranging itself throws.
                SetPrimRanging(prim.Ranging);
            }
            catch
            {
                primary.Ranging = Default.Ranging;
            }

            try
            {
                // SetPrimStart checks against the SMU's maximum current, so a start beyond that
                // limit falls back to 0.
                SetPrimStart(prim.Start);
            }
            catch
            {
                primary.Start = 0d;
            }

            try
            {
                // The stop value goes through the same source check; a failure falls back to the
                // default stop of 0.0001.
                SetPrimStop(prim.Stop);
            }
            catch
            {
                primary.Stop = 0.0001;
            }

            try
            {
                // SetPrimCompliance throws when the magnitude exceeds the SMU's maximum voltage at
                // zero current, which makes the catch restore 1.
                SetPrimCompliance(prim.Compliance);
            }
            catch
            {
                primary.Compliance = 1d;
            }

            try
            {
                SetPrimPowerCompliance(prim.PowerCompliance);
            }
            catch
            {
                primary.PowerCompliance = 0d; // Off
            }

            // Sync settings are copied only when x exposes them; otherwise secondary is left as it
            // stood after the base constructor.
            if (x is ISmuSyncISweepIntrinsic)
            {
                var sync = (ISmuSyncISweepIntrinsic)x;

                try
                {
                    SetSyncRanging(sync.Ranging);
                }
                catch
                {
                    secondary.Ranging = Default.Ranging;
                }

                try
                {
                    // SetSyncStart and SetSyncStop do no range checks here; secondary start and
                    // stop are recomputed and verified later in Inspect.
                    SetSyncStart(sync.Start);
                }
                catch
                {
                    secondary.Start = 0;
                }

                try
                {
                    SetSyncStop(sync.Stop);
                }
                catch
                {
                    secondary.Stop = 0.0001;
                }

                try
                {
                    SetSyncCompliance(sync.Compliance);
                }
                catch
                {
                    secondary.Compliance = 1d;
                }

                try
                {
                    SetSyncPowerCompliance(sync.PowerCompliance);
                }
                catch
                {
                    secondary.PowerCompliance = 0d; // Off
                }
            }

            // Set the others.
            scale = x.Scale;
        }

        /// <summary>
        /// Copy constructor used by Clone. Primary and Secondary are structs, so the assignments
        /// copy their fields rather than sharing one record with x.
        /// </summary>
        protected SmuIStaircaseSweepIntrinsic(SmuIStaircaseSweepIntrinsic x)
            :base(x)
        {
            primary = x.primary;
            secondary = x.secondary;
            scale = x.scale;
        }

        public override Object Clone()
        {
            return new SmuIStaircaseSweepIntrinsic(this);
        }

        /// <summary>
        /// Validates the setup and returns this instance. Each field is first overwritten with the
        /// Value of its qualified getter, and the result is then verified, so a failing check
        /// throws with the stored value already replaced. The primary is handled before
        /// SetSyncDomain because the secondary start and stop are derived from primary.Start and
        /// primary.Stop.
        /// </summary>
        public override SmuISweepIntrinsic Inspect()
        {
            // Check the primary source.
            VerifyPrimSource(primary.Start = GetPrimStart().Value);
            VerifyPrimSource(primary.Stop = GetPrimStop().Value);
            VerifyPrimCompliance(primary.Compliance = GetPrimCompliance().Value);
            VerifyPrimPowerCompliance(primary.PowerCompliance = GetPrimPowerCompliance().Value);

            // Runs after compliance and power compliance are final, because the check depends on
            // both, and on start and stop.
            AssertPrimPowerInRange();

            // A Null sync channel means no synchronous SMU, so all secondary checks are skipped.
            if (SyncSmu.Channel.Equals(Channel.Null) == false)
            {
                // Overwrites any secondary start and stop set earlier with offset + ratio *
                // primary values; for example, offset 0 and ratio 2 with a primary sweep from 0 to
                // 0.0001 give 0 to 0.0002.
                SetSyncDomain();

                // Check the secondary source.
                VerifySyncSource(secondary.Start = GetSyncStart().Value);
                VerifySyncSource(secondary.Stop = GetSyncStop().Value);
                VerifySyncCompliance(secondary.Compliance = GetSyncCompliance().Value);
                VerifySyncPowerCompliance(secondary.PowerCompliance = GetSyncPowerCompliance().Value);

                AssertSyncPowerInRange();
            }

            // Comes last so the derived secondary start and stop are already in place when their
            // signs are compared.
            AssertLogSweepPolarityConsistency();

            return this;
        }

        /// <summary>
        /// Produces one command array per frame: the primary's list goes into its FrameIndex slot,
        /// and the sync list is added through AddToFrame. Slots with no SMU stay null, and a
        /// FrameIndex outside 0 to 3 would throw IndexOutOfRangeException.
        /// </summary>
        public override ICommand[][] ToCommands()
        {
            // Runs before any state is written, so a failure here leaves RangingMode unchanged.
            AssertPrimKeepingResolution();

            // Convert the mode to ranging mode.
            secondary.RangingMode = primary.RangingMode
            = primary.Mode is LogSweepMode ? SweepRangingModes.Staircase : SweepRangingModes.Best;

            // Determine the trigger counts.
            var primTrigCount = primary.Step * (primary.Mode.Locus == SweepMode.SingleLocus ? 1 : 2);

            // Command order in the array below follows the declaration order of these variables.
            // Start is used both as the immediate source value and as the sweep start.
            var primCmdSet1 = new SourFuncTrigContOn();
            var primCmdSet3 = new SourFuncShapDC();
            var primCmdSet4 = new SourCurrRangAuto();
            var primCmdSet5 = new SourCurrRangAutoLlimMin();
            var primCmdSet6 = new SourCurrImm { Source = primary.Start };
            var primCmdSet7 = new SourCurrStar { Start = primary.Start };
            var primCmdSet8 = new SourCurrStop { Stop = primary.Stop };
            var primCmdSet9 = new SourCurrPoin { Points = primary.Step };
            var primCmdSet10 = new SourCurrModeSwe();
            var primCmdSet11 = new SourSweSpac { Mode = primary.Mode };
            var primCmdSet12 = new SourSweSta { Mode = primary.Mode };
            var primCmdSet13 = new SourSweRang { Mode = primary.RangingMode };
            var primCmdSet14 = new SensVoltProt { Protection = primary.Compliance };
            var primCmdSet15 = new OutpHcapOff();
            var primCmdSet16 = new SourFuncModeCurr();
            // One arm count with primTrigCount triggers: a single-locus sweep of 101 steps gives
            // 101, and any other locus doubles it to 202.
            var primCmdSet17 = new ArmTranCoun { Count = 1 };
            var primCmdSet18 = new TrigTranCoun { Count = primTrigCount };

            primCmdSet1.Channel
            = primCmdSet3.Channel
            = primCmdSet4.Channel
            = primCmdSet5.Channel
            = primCmdSet6.Channel
            = primCmdSet7.Channel
            = primCmdSet8.Channel
            = primCmdSet9.Channel
            = primCmdSet10.Channel
            = primCmdSet11.Channel
            = primCmdSet12.Channel
            = primCmdSet13.Channel
            = primCmdSet14.Channel
            = primCmdSet15.Channel
            = primCmdSet16.Channel
            = primCmdSet17.Channel
            = primCmdSet18.Channel
            = PrimSmu.Channel;

            // Four frames are allocated regardless of how many SMUs are in use.
            var commands = new ICommand[4][];

            commands[PrimSmu.Channel.FrameIndex]
            = new ICommand[]
            {
                primCmdSet1, primCmdSet3, primCmdSet4, primCmdSet5, primCmdSet6
                , primCmdSet7, primCmdSet8, primCmdSet9 , primCmdSet10, primCmdSet11
                , primCmdSet12, primCmdSet13, primCmdSet14, primCmdSet15, primCmdSet16
                , primCmdSet17, primCmdSet18
            };

            // Sync commands are emitted only for a real second channel that differs from the
            // primary; if both are the same channel, only the primary list is sent.
            if (SyncSmu.Channel.Equals(Channel.Null) == false
                && PrimSmu.Channel.Equals(SyncSmu.Channel) == false)
            {
                // Determine the trigger counts.
                var syncTrigCount = primTrigCount;

                var syncCmdSet1 = new SourFuncTrigContOn();
                var syncCmdSet3 = new SourFuncShapDC();
                var syncCmdSet4 = new SourCurrRangAuto();
                var syncCmdSet5 = new SourCurrRangAutoLlimMin();
                var syncCmdSet6 = new SourCurrImm { Source = secondary.Start };
                var syncCmdSet7 = new SourCurrStar { Start = secondary.Start };
                var syncCmdSet8 = new SourCurrStop { Stop = secondary.Stop };
                // The sync channel takes the primary's Step and Mode, so both channels sweep the
                // same number of points with the same spacing and trigger count.
                var syncCmdSet9 = new SourCurrPoin { Points = primary.Step };
                var syncCmdSet10 = new SourCurrModeSwe();
                var syncCmdSet11 = new SourSweSpac { Mode = primary.Mode };
                var syncCmdSet12 = new SourSweSta { Mode = primary.Mode };
                var syncCmdSet13 = new SourSweRang { Mode = secondary.RangingMode };
                var syncCmdSet14 = new SensVoltProt { Protection = secondary.Compliance };
                var syncCmdSet15 = new OutpHcapOff();
                var syncCmdSet16 = new SourFuncModeCurr();
                var syncCmdSet17 = new ArmTranCoun { Count = 1 };
                var syncCmdSet18 = new TrigTranCoun { Count = syncTrigCount };

                syncCmdSet1.Channel
                = syncCmdSet3.Channel
                = syncCmdSet4.Channel
                = syncCmdSet5.Channel
                = syncCmdSet6.Channel
                = syncCmdSet7.Channel
                = syncCmdSet8.Channel
                = syncCmdSet9.Channel
                = syncCmdSet10.Channel
                = syncCmdSet11.Channel
                = syncCmdSet12.Channel
                = syncCmdSet13.Channel
                = syncCmdSet14.Channel
                = syncCmdSet15.Channel
                = syncCmdSet16.Channel
                = syncCmdSet17.Channel
                = syncCmdSet18.Channel
                = SyncSmu.Channel;

                // AddToFrame is used instead of direct assignment because the sync channel can
                // share a frame with the primary.
                AddToFrame(commands, SyncSmu.Channel.FrameIndex
                , new ICommand[]
                {
                    syncCmdSet1, syncCmdSet3, syncCmdSet4, syncCmdSet5, syncCmdSet6
                    , syncCmdSet7, syncCmdSet8, syncCmdSet9 , syncCmdSet10, syncCmdSet11
                    , syncCmdSet12, syncCmdSet13, syncCmdSet14, syncCmdSet15, syncCmdSet16
                    , syncCmdSet17, syncCmdSet18
                });
            }

            return commands;
        }

        #region Iterator policies
        protected override SweepMode GetMode()
        {
            return primary.Mode;
        }

        protected override IDescriptor GetLocus()
        {
            return primary.Mode.Locus;
        }

        /// <summary>
        /// Changes only the locus while keeping the linear or logarithmic family: a value equal to
        /// the Double locus selects Double, and any other value selects Single. A mode of neither
        /// family is left unchanged.
        /// </summary>
        protected override void SetLocus(IDescriptor value)
        {
            if (primary.Mode.Locus.Equals(value))
                return;

            if (primary.Mode is LinearSweepMode)
                primary.Mode = LinearSweepMode.Double.Locus.Equals(value)
                        ? LinearSweepMode.Double
                        : LinearSweepMode.Single;
            else if (primary.Mode is LogSweepMode)
                primary.Mode = LogSweepMode.Double.Locus.Equals(value)
                        ? LogSweepMode.Double
                        : LogSweepMode.Single;
        }

        protected override Series GetScale()
        {
            return scale;
        }

        /// <summary>
        /// Keeps Mode consistent with the scale. A LinearSeries selects a linear mode and an
        /// ExponentialSeries a log mode, both keeping the current locus. Any other series resets to
        /// LinearSweepMode.Single with the linear scale. RecalcStep then changes Step only for an
        /// exponential scale.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                primary.Mode = LinearSweepMode.Double.Locus.Equals(primary.Mode.Locus)
                        ? LinearSweepMode.Double
                        : LinearSweepMode.Single;

                scale = value;
            }
            else if (value is ExponentialSeries)
            {
                primary.Mode = LogSweepMode.Double.Locus.Equals(primary.Mode.Locus)
                        ? LogSweepMode.Double
                        : LogSweepMode.Single;

                scale = value;
            }
            else
            {
                primary.Mode = LinearSweepMode.Single;
                scale = SweepScale.Linear;
            }

            RecalcStep();
        }

        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }

        protected override int GetStep()
        {
            return primary.Step;
        }

        /// <summary>
        /// Clamps to the range MinStep to MaxStep.
        /// </summary>
        int ClipStep(int value)
        {
            return Math.Max(MinStep, Math.Min(MaxStep, value));
        }

        protected override void SetStep(int value)
        {
            primary.Step = ClipStep(value);
        }

        protected override SmuIsRanging GetPrimRanging()
        {
            return primary.Ranging;
        }

        protected override void SetPrimRanging(SmuIsRanging value)
        {
            primary.Ranging = value;
        }

        protected override SmuIsRangingSet GetPrimRangings()
        {
            return PrimSmu.Traits.IsRangings;
        }

        /// <summary>
        /// The resolution depends on the scale. A linear sweep uses the range that fits the larger
        /// of abs(start) and abs(stop). An exponential sweep uses the range chosen for the start
        /// value alone, so a start of 1e-6 gets the resolution of the range that fits 1e-6.
        /// </summary>
        protected override IQualifiedDouble GetPrimStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble
            (
                primary.Start
                , scale is ExponentialSeries
                    ? GetPrimExponentialStartRange().Resolution
                    : GetPrimSourceRange().Resolution
            );
        }

        /// <summary>
        /// A null value restores the default start of 0. The point count is then recomputed because
        /// an exponential scale derives Step from start and stop.
        /// </summary>
        protected override void SetPrimStart(IQualifiedDouble value)
        {
            primary.Start = VerifyPrimSource((value == null) ? 0d : value.Value);

            RecalcStep();
        }

        protected override IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble
            (
                primary.Stop
                , scale is ExponentialSeries
                    ? GetPrimExponentialStopRange().Resolution
                    : GetPrimSourceRange().Resolution
            );
        }

        /// <summary>
        /// A null value restores the default stop of 0.0001; as with start, Step is recomputed for
        /// exponential scales.
        /// </summary>
        protected override void SetPrimStop(IQualifiedDouble value)
        {
            primary.Stop = VerifyPrimSource((value == null) ? 0.0001 : value.Value);

            RecalcStep();
        }

        /// <summary>
        /// With power compliance off according to IsPwrCmpOff, the compliance is reported as an
        /// auto-ranging voltage value from the SMU traits. Otherwise it is wrapped with resolution
        /// 0.
        /// </summary>
        protected override IQualifiedDouble GetPrimCompliance()
        {
            return SetupIntrinsic.IsPwrCmpOff(primary.PowerCompliance)
                ? PrimSmu.Traits.CreateAutoRangingVsValue(primary.Compliance)
                : SetupIntrinsic.CreateQualifiedDouble(primary.Compliance, 0d, false);
        }

        protected override void SetPrimCompliance(IQualifiedDouble value)
        {
            primary.Compliance = VerifyPrimCompliance((value == null) ? 1d : value.Value);
        }

        /// <summary>
        /// The limit is the SMU's maximum voltage at zero current, the same bound that
        /// VerifyPrimCompliance applies.
        /// </summary>
        protected override double GetPrimComplianceLimit()
        {
            return PrimSmu.Traits.GetMaxVsFor(0d);
        }

        protected override IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(PrimSmu, primary.PowerCompliance);
        }

        /// <summary>
        /// Incoming power compliance values are ignored, so primary.PowerCompliance keeps the value
        /// set by a constructor or by Inspect.
        /// </summary>
        protected override void SetPrimPowerCompliance(IQualifiedDouble value)
        {
            // np
        }

        protected override SmuIsRanging GetSyncRanging()
        {
            return secondary.Ranging;
        }

        protected override void SetSyncRanging(SmuIsRanging value)
        {
            secondary.Ranging = value;
        }

        protected override SmuIsRangingSet GetSyncRangings()
        {
            return SyncSmu.Traits.IsRangings;
        }

        /// <summary>
        /// Linear mapping from the primary sweep using the base class's offset and ratio. Called
        /// from Inspect before the secondary values are verified.
        /// </summary>
        protected override void SetSyncDomain()
        {
            secondary.Start = offset + ratio * primary.Start;
            secondary.Stop = offset + ratio * primary.Stop;
        }

        /// <summary>
        /// Picks the sync current range that sets the resolution. An exponential scale uses the
        /// smaller of abs(start) and abs(stop), for example 1e-6 for a sweep from 1e-6 to 1e-3,
        /// while a linear scale uses the larger value. If the lookup throws, the range falls back
        /// to auto ranging at the maximum current for zero voltage.
        /// </summary>
        protected override SmuIsRange GetSyncSourceRange()
        {
            SmuIsRange range;

            if (scale is ExponentialSeries)
            {
                try
                {
                    range = 
                    SyncSmu.Traits.GetIsRange
                    (
                        secondary.Ranging
                        , Math.Min(Math.Abs(secondary.Start), Math.Abs(secondary.Stop))
                    );
                }
                catch
                {
                    range =
                    SyncSmu.Traits.GetIsRange
                    (
                        SmuIsRanging.IsAuto
                        , SyncSmu.Traits.GetMaxIsFor(0)
                    );
                }
            }
            else
            {
                try
                {
                    range =
                    SyncSmu.Traits.GetIsRange
                    (
                        secondary.Ranging
                        , Math.Max(Math.Abs(secondary.Start), Math.Abs(secondary.Stop))
                    );
                }
                catch
                {
                    range =
                    SyncSmu.Traits.GetIsRange
                    (
                        SmuIsRanging.IsAuto
                        , SyncSmu.Traits.GetMaxIsFor(0)
                    );
                }
            }

            return range;
        }

        protected override IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble
            (
                secondary.Start
                , scale is ExponentialSeries
                    ? GetSyncExponentialStartRange().Resolution
                    : GetSyncSourceRange().Resolution
            );
        }

        protected override IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble
            (
                secondary.Stop
                , scale is ExponentialSeries
                    ? GetSyncExponentialStopRange().Resolution
                    : GetSyncSourceRange().Resolution
            );
        }

        /// <summary>
        /// Same rule as GetPrimCompliance, applied to the sync SMU.
        /// </summary>
        protected override IQualifiedDouble GetSyncCompliance()
        {
            return SetupIntrinsic.IsPwrCmpOff(secondary.PowerCompliance)
                ? SyncSmu.Traits.CreateAutoRangingVsValue(secondary.Compliance)
                : SetupIntrinsic.CreateQualifiedDouble(secondary.Compliance, 0d, false);
        }

        protected override void SetSyncCompliance(IQualifiedDouble value)
        {
            secondary.Compliance = VerifySyncCompliance((value == null) ? 1d : value.Value);
        }

        protected override IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(SyncSmu, secondary.PowerCompliance);
        }

        /// <summary>
        /// Incoming values are ignored, as on the primary side.
        /// </summary>
        protected override void SetSyncPowerCompliance(IQualifiedDouble value)
        {
            // np
        }

        /// <summary>
        /// Unlike SetPrimStart, there is no check and no step recalculation; a null value restores
        /// the default start of 0.
        /// </summary>
        void SetSyncStart(IQualifiedDouble value)
        {
            secondary.Start = (value == null) ? 0d : value.Value;
        }

        void SetSyncStop(IQualifiedDouble value)
        {
            secondary.Stop = (value == null) ? 0.0001 : value.Value;
        }
        #endregion

        /// <summary>
        /// Range lookup for a linear primary sweep, sized to the larger of abs(start) and
        /// abs(stop). If the lookup throws, it falls back to auto ranging at the maximum current.
        /// </summary>
        private SmuIsRange GetPrimSourceRange()
        {
            try
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    primary.Ranging
                    , Math.Max(Math.Abs(primary.Start), Math.Abs(primary.Stop))
                );
            }
            catch
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    SmuIsRanging.IsAuto
                    , PrimSmu.Traits.GetMaxIsFor(0)
                );
            }
        }

        /// <summary>
        /// Passes the signed start value, not its absolute value, to the range lookup, and falls
        /// back to auto ranging if the lookup throws.
        /// </summary>
        private SmuIsRange GetPrimExponentialStartRange()
        {
            try
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    primary.Ranging
                    , primary.Start
                );
            }
            catch
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    SmuIsRanging.IsAuto
                    , PrimSmu.Traits.GetMaxIsFor(0)
                );
            }
        }

        private SmuIsRange GetPrimExponentialStopRange()
        {
            try
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    primary.Ranging
                    , primary.Stop
                );
            }
            catch
            {
                return
                PrimSmu.Traits.GetIsRange
                (
                    SmuIsRanging.IsAuto
                    , PrimSmu.Traits.GetMaxIsFor(0)
                );
            }
        }

        /// <summary>
        /// Only an exponential scale derives the point count from start and stop, and the result is
        /// not passed through ClipStep.
        /// </summary>
        private void RecalcStep()
        {
            if (scale is ExponentialSeries s)
                primary.Step = s.CalcSampleCount(primary.Start, primary.Stop);
        }

        /// <summary>
        /// Rejects currents whose magnitude exceeds the SMU's maximum at zero voltage. The relative
        /// tolerance lets a maximum of 0.1 accept values up to 0.10000001. Returns the value
        /// unchanged so callers can check and assign in one step.
        /// </summary>
        private double VerifyPrimSource(double value)
        {
            var maxSource = PrimSmu.Traits.GetMaxIsFor(0);
            const double Marginal = 1.0000001;

            if (Math.Abs(value) > maxSource * Marginal)
                throw new SmuISrcOutOfRangeException
                (
                    PrimSmu.Traits.Qualifier.Name
                    , maxSource
                );

            return value;
        }

        /// <summary>
        /// Same tolerance pattern as VerifyPrimSource, applied to voltage compliance against the
        /// maximum voltage at zero current.
        /// </summary>
        private double VerifyPrimCompliance(double value)
        {
            var maxCompliance = PrimSmu.Traits.GetMaxVsFor(0d);
            const double Marginal = 1.0000001;

            if (Math.Abs(value) > maxCompliance * Marginal)
                throw new SmuVCmpOutOfRangeException
                (
                    PrimSmu.Traits.Qualifier.Name
                    , maxCompliance
                );

            return value;
        }

        /// <summary>
        /// Returns the input unchanged; power compliance has no limit check in this class.
        /// </summary>
        private double VerifyPrimPowerCompliance(double value)
        {
            return value; // Skip the check.
        }

        private SmuIsRange GetSyncExponentialStartRange()
        {
            try
            {
                return
                SyncSmu.Traits.GetIsRange
                (
                    secondary.Ranging
                    , secondary.Start
                );
            }
            catch
            {
                return
                SyncSmu.Traits.GetIsRange
                (
                    SmuIsRanging.IsAuto
                    , SyncSmu.Traits.GetMaxIsFor(0)
                );
            }
        }

        private SmuIsRange GetSyncExponentialStopRange()
        {
            try
            {
                return
                SyncSmu.Traits.GetIsRange
                (
                    secondary.Ranging
                    , secondary.Stop
                );
            }
            catch
            {
                return
                SyncSmu.Traits.GetIsRange
                (
                    SmuIsRanging.IsAuto
                    , SyncSmu.Traits.GetMaxIsFor(0)
                );
            }
        }

        /// <summary>
        /// Sync-side counterpart of VerifyPrimSource, using the sync SMU's traits.
        /// </summary>
        private double VerifySyncSource(double value)
        {
            var maxSource = SyncSmu.Traits.GetMaxIsFor(0);
            const double Marginal = 1.0000001;

            if (Math.Abs(value) > maxSource * Marginal)
                throw new SmuISrcOutOfRangeException
                (
                    SyncSmu.Traits.Qualifier.Name
                    , maxSource
                );

            return value;
        }

        /// <summary>
        /// Sync-side counterpart of VerifyPrimCompliance.
        /// </summary>
        private double VerifySyncCompliance(double value)
        {
            var maxCompliance = SyncSmu.Traits.GetMaxVsFor(0);
            const double Marginal = 1.0000001;

            if (Math.Abs(value) > maxCompliance * Marginal)
                throw new SmuVCmpOutOfRangeException
                (
                    SyncSmu.Traits.Qualifier.Name
                    , maxCompliance
                );

            return value;
        }

        private double VerifySyncPowerCompliance(double value)
        {
            return value; // Skip the check.
        }

        /// <summary>
        /// Applies only while power compliance is off (0 or below). The voltage compliance must
        /// then fit the smaller of the maximum voltages allowed at the start and stop currents;
        /// with 100 at start and 40 at stop, any compliance above 40 times the margin throws.
        /// </summary>
        private void AssertPrimPowerInRange()
        {
            if (primary.PowerCompliance > 0)
                return; // Do not check.

            var vCmp
            = Math.Min
            (
                PrimSmu.Traits.GetMaxVsFor(primary.Start)
                , PrimSmu.Traits.GetMaxVsFor(primary.Stop)
            );
            const double Marginal = 1.0000001;

            if (Math.Abs(primary.Compliance) > vCmp * Marginal)
                throw new SmuVCmpOutOfPowerRangeException
                (
                    PrimSmu.Traits.Qualifier.Name
                    , vCmp
                );
        }

        /// <summary>
        /// Sync-side counterpart of AssertPrimPowerInRange, evaluated on the secondary's derived
        /// start and stop.
        /// </summary>
        private void AssertSyncPowerInRange()
        {
            if (secondary.PowerCompliance > 0)
                return; // Do not check.

            var vCmp
            = Math.Min
            (
                SyncSmu.Traits.GetMaxVsFor(secondary.Start)
                , SyncSmu.Traits.GetMaxVsFor(secondary.Stop)
            );
            const double Marginal = 1.0000001;

            if (Math.Abs(secondary.Compliance) > vCmp * Marginal)
                throw new SmuVCmpOutOfPowerRangeException
                (
                    SyncSmu.Traits.Qualifier.Name
                    , vCmp
                );
        }

        /// <summary>
        /// For log sweeps only, start and stop must be nonzero and of the same sign: -1e-6 to 1e-3
        /// gives a negative product and throws, and a start of 0 also throws. The secondary is
        /// checked only when a sync channel exists.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (primary.Mode is LogSweepMode == false)
                return;

            if ((primary.Start * primary.Stop) <= 0d)
                throw new SmuLogSweepPolarityException();

            if (SyncSmu.Channel.Equals(Channel.Null))
                return;

            if ((secondary.Start * secondary.Stop) <= 0d)
                throw new SmuLogSweepPolarityException();
        }

        /// <summary>
        /// Full sweep record for the primary SMU. RangingMode is filled in by ToCommands from Mode.
        /// </summary>
        private struct Primary
        {
            public SweepMode Mode;
            public SmuIsRanging Ranging;
            public double Start;
            public double Stop;
            public int Step;
            public double Compliance;
            public double PowerCompliance;
            public SweepRangingModes RangingMode;
        }

        /// <summary>
        /// Sync record without Mode or Step, because the sync channel always follows the primary's
        /// mode and point count.
        /// </summary>
        private struct Secondary
        {
            public SmuIsRanging Ranging;
            public double Start;
            public double Stop;
            public double Compliance;
            public double PowerCompliance;
            public SweepRangingModes RangingMode;
        }

        Primary primary;
        Secondary secondary;
        /// <summary>
        /// Series chosen through SetScale. Besides the mode, it decides how resolutions are looked
        /// up and whether RecalcStep derives Step.
        /// </summary>
        Series scale;
    }
}
