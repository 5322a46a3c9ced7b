/*
 * Models a staircase voltage sweep on a primary SMU, optionally paired with a synchronous SMU, and
 * turns it into per-frame instrument command arrays. The primary settings live in one value-type
 * struct and the synchronous settings in another; the second has no mode or step count, so the
 * synchronous channel always reuses the primary's. Setters check voltages and currents against the
 * SMU traits, and with an exponential scale they recompute the step count from start and stop.
 * Inspect rounds the stored values to the source range resolution, derives the synchronous start
 * and stop from the primary's through the base offset and ratio, and throws on out-of-range or
 * polarity problems. ToCommands then builds one 16-command block per channel from those stored
 * values.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using Ag = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
    
    
    public class SmuVStaircaseSweepIntrinsic : SmuVSweepIntrinsic
    {
        
        /// <summary>
        /// Lower bound applied by ClipStep, so SetStep never stores fewer than one point.
        /// </summary>
        private const int MinStep = 1;
        
        /// <summary>
        /// Upper bound applied by ClipStep; for example, a requested 3000 points is stored as 2500.
        /// </summary>
        private const int MaxStep = 2500;
        
        /// <summary>
        /// Held by value, so copying the struct copies every primary setting at once; see the
        /// protected copy constructor.
        /// </summary>
        private SmuVStaircaseSweepIntrinsic.Primary primary;
        
        /// <summary>
        /// Holds only ranging, levels and compliances; ToCommands takes the mode and point count
        /// for the synchronous channel from the primary.
        /// </summary>
        private SmuVStaircaseSweepIntrinsic.Secondary secondary;
        
        /// <summary>
        /// Chooses between linear and exponential stepping; SetScale keeps it in step with the
        /// family of primary.Mode.
        /// </summary>
        private Series scale;
        
        /// <summary>
        /// Uses a VirtualSmu as the primary and passes null as the synchronous SMU.
        /// </summary>
        public SmuVStaircaseSweepIntrinsic() : 
                this(((Smu)(new VirtualSmu())), null)
        {
        }
        
        public SmuVStaircaseSweepIntrinsic(Smu primSmu) : 
                this(primSmu, null)
        {
        }
        
        /// <summary>
        /// Every primary and secondary field is seeded here: 101 points, 0 V to 1 V, 0.1
        /// compliance, power compliance 0, default ranging, and a linear single sweep.
        /// </summary>
        public SmuVStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu) : 
                base(primSmu, syncSmu)
        {
            this.primary.Mode = SmuVStaircaseSweepIntrinsic.Default.Mode;
            this.primary.Step = 101;
            this.primary.Ranging = this.secondary.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            this.primary.Start = this.secondary.Start = 0;
            this.primary.Stop = this.secondary.Stop = 1;
            this.primary.Compliance = this.secondary.Compliance = 0.1;
            this.primary.PowerCompliance = this.secondary.PowerCompliance = 0;
            this.scale = SmuVStaircaseSweepIntrinsic.Default.Scale;
        }
        
        /// <summary>
        /// Converts another sweep intrinsic. Each setting goes through this class's setter inside
        /// its own try block, so a value the new SMU rejects falls back to that field's default
        /// without affecting the others. Mode and Step are copied straight into the struct, so the
        /// step count bypasses ClipStep here.
        /// </summary>
        public SmuVStaircaseSweepIntrinsic(SmuVSweepIntrinsic x) : 
                base(x)
        {
            this.primary.Mode = x.Mode;
            this.primary.Step = x.Step;
            // Viewing x through its primary interface selects that interface's Ranging, Start,
            // Stop and compliance members rather than the synchronous ones.
            ISmuPrimVSweepIntrinsic prim = x;
            try
            {
                this.SetPrimRanging(prim.Ranging);
            }
            catch
            {
                this.primary.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            }

            try
            {
                this.SetPrimStart(prim.Start);
            }
            catch
            {
                this.primary.Start = 0;
            }

            try
            {
                this.SetPrimStop(prim.Stop);
            }
            catch
            {
                this.primary.Stop = 1;
            }

            try
            {
                this.SetPrimCompliance(prim.Compliance);
            }
            catch
            {
                this.primary.Compliance = 0.1;
            }

            try
            {
                this.SetPrimPowerCompliance(prim.PowerCompliance);
            }
            catch
            {
                this.primary.PowerCompliance = 0;
            }

            // The same source object seen through its synchronous interface. Inspect later
            // overwrites the synchronous start and stop taken here by calling SetSyncDomain.
            ISmuSyncVSweepIntrinsic sync = x;
            try
            {
                this.SetSyncRanging(sync.Ranging);
            }
            catch
            {
                this.secondary.Ranging = SmuVSweepIntrinsic.Default.Ranging;
            }

            try
            {
                this.SetSyncStart(sync.Start);
            }
            catch
            {
                this.secondary.Start = 0;
            }

            try
            {
                this.SetSyncStop(sync.Stop);
            }
            catch
            {
                this.secondary.Stop = 1;
            }

            try
            {
                this.SetSyncCompliance(sync.Compliance);
            }
            catch
            {
                this.secondary.Compliance = 0.1;
            }

            try
            {
                this.SetSyncPowerCompliance(sync.PowerCompliance);
            }
            catch
            {
                this.secondary.PowerCompliance = 0;
            }

            // Assigned through the Scale property, not the field, after start and stop are already
            // in place.
            this.Scale = x.Scale;
        }
        
        /// <summary>
        /// Copies the structs by value, so the clone's primary and secondary settings can change
        /// without touching this instance's.
        /// </summary>
        protected SmuVStaircaseSweepIntrinsic(SmuVStaircaseSweepIntrinsic x) : 
                base(x)
        {
            this.primary = x.primary;
            this.secondary = x.secondary;
            this.scale = x.scale;
        }
        
        public override object Clone()
        {
            return new SmuVStaircaseSweepIntrinsic(this);
        }
        
        /// <summary>
        /// Each primary value is read back through its getter, which rounds to the current source
        /// range resolution, stored in that rounded form and then checked. Start is stored before
        /// Stop's range is worked out, so Stop is rounded with the updated Start. Any failed check
        /// throws and leaves the values rounded up to that point.
        /// </summary>
        public override SmuVSweepIntrinsic Inspect()
        {
            this.VerifyPrimSource(this.primary.Start = this.GetPrimStart().Value);
            this.VerifyPrimSource(this.primary.Stop = this.GetPrimStop().Value);
            this.VerifyPrimCompliance(this.primary.Compliance = this.GetPrimCompliance().Value);
            this.VerifyPrimPowerCompliance(this.primary.PowerCompliance = this.GetPrimPowerCompliance().Value);
            this.AssertPrimPowerInRange();
            // Unlike ToCommands, this check does not skip a synchronous channel that equals the
            // primary one.
            if (!SyncSmu.Channel.Equals(Ag.Channel.Null))
            {
                // Runs first so that the synchronous start and stop checked below come from the
                // primary levels, not from values set earlier.
                this.SetSyncDomain();
                this.VerifySyncSource(this.secondary.Start = this.GetSyncStart().Value);
                this.VerifySyncSource(this.secondary.Stop = this.GetSyncStop().Value);
                this.VerifySyncCompliance(this.secondary.Compliance = this.GetSyncCompliance().Value);
                this.VerifySyncPowerCompliance(this.secondary.PowerCompliance = this.GetSyncPowerCompliance().Value);
                this.AssertSyncPowerInRange();
            }
            // Runs last, after both channels' levels have been rounded and derived.
            this.AssertLogSweepPolarityConsistency();
            return this;
        }
        
        /// <summary>
        /// Each channel gets one 16-command block in the slot given by its channel's FrameIndex.
        /// Both blocks use the primary's mode and point count, and each sets its ranging command to
        /// BestFixedAutoled.
        /// </summary>
        public override Ag.ICommand[][] ToCommands()
        {
            // Runs before any command is built, so a failing check produces no commands.
            this.AssertPrimKeepingResolution();
            // Trigger count per channel: a double locus runs the staircase out and back, so 101
            // steps gives 202 triggers and a single locus gives 101.
            int len = this.primary.Step * (this.primary.Mode.Locus == Ag.SweepMode.SingleLocus ? 1 : 2);
            Ag.SourFuncTrigContOn sourFuncTrigContOn = new Ag.SourFuncTrigContOn();
            Ag.SourFuncModeVolt sourFuncModeVolt = new Ag.SourFuncModeVolt();
            Ag.SourFuncShapDC sourFuncShapDC = new Ag.SourFuncShapDC();
            Ag.SourVoltRangAuto sourVoltRangAuto = new Ag.SourVoltRangAuto();
            Ag.SourVoltRangAutoLlimMin sourVoltRangAutoLlimMin = new Ag.SourVoltRangAutoLlimMin();
            Ag.SourVoltImm sourVoltImm = new Ag.SourVoltImm();
            sourVoltImm.Source = this.primary.Start;
            Ag.SourVoltStar sourVoltStar = new Ag.SourVoltStar();
            sourVoltStar.Start = this.primary.Start;
            Ag.SourVoltStop sourVoltStop = new Ag.SourVoltStop();
            sourVoltStop.Stop = this.primary.Stop;
            Ag.SourVoltPoin sourVoltPoin = new Ag.SourVoltPoin();
            sourVoltPoin.Points = this.primary.Step;
            Ag.SourVoltModeSwe sourVoltModeSwe = new Ag.SourVoltModeSwe();
            Ag.SourSweSpac sourSweSpac = new Ag.SourSweSpac();
            sourSweSpac.Mode = this.primary.Mode;
            Ag.SourSweSta sourSweSta = new Ag.SourSweSta();
            sourSweSta.Mode = this.primary.Mode;
            Ag.SourSweRang sourSweRang = new Ag.SourSweRang();
            sourSweRang.Mode = Ag.SweepRangingModes.BestFixedAutoled;
            Ag.SensCurrProt sensCurrProt = new Ag.SensCurrProt();
            sensCurrProt.Protection = this.primary.Compliance;
            Ag.ArmTranCoun armTranCoun = new Ag.ArmTranCoun();
            armTranCoun.Count = 1;
            Ag.TrigTranCoun trigTranCoun = new Ag.TrigTranCoun();
            trigTranCoun.Count = len;
            Ag.SourFuncTrigContOn sourFuncTrigContOn_0 = new Ag.SourFuncTrigContOn();
            Ag.SourFuncModeVolt sourFuncModeVolt_0 = new Ag.SourFuncModeVolt();
            Ag.SourFuncShapDC sourFuncShapDC_0 = new Ag.SourFuncShapDC();
            Ag.SourVoltRangAuto sourVoltRangAuto_0 = new Ag.SourVoltRangAuto();
            Ag.SourVoltRangAutoLlimMin sourVoltRangAutoLlimMin_0 = new Ag.SourVoltRangAutoLlimMin();
            Ag.SourVoltImm sourVoltImm_0 = new Ag.SourVoltImm();
            sourVoltImm_0.Source = this.secondary.Start;
            Ag.SourVoltStar sourVoltStar_0 = new Ag.SourVoltStar();
            sourVoltStar_0.Start = this.secondary.Start;
            Ag.SourVoltStop sourVoltStop_0 = new Ag.SourVoltStop();
            sourVoltStop_0.Stop = this.secondary.Stop;
            Ag.SourVoltPoin sourVoltPoin_0 = new Ag.SourVoltPoin();
            sourVoltPoin_0.Points = this.primary.Step;
            Ag.SourVoltModeSwe sourVoltModeSwe_0 = new Ag.SourVoltModeSwe();
            Ag.SourSweSpac sourSweSpac_0 = new Ag.SourSweSpac();
            sourSweSpac_0.Mode = this.primary.Mode;
            Ag.SourSweSta sourSweSta_0 = new Ag.SourSweSta();
            sourSweSta_0.Mode = this.primary.Mode;
            Ag.SourSweRang sourSweRang_0 = new Ag.SourSweRang();
            sourSweRang_0.Mode = Ag.SweepRangingModes.BestFixedAutoled;
            Ag.SensCurrProt sensCurrProt_0 = new Ag.SensCurrProt();
            sensCurrProt_0.Protection = this.secondary.Compliance;
            Ag.ArmTranCoun armTranCoun_0 = new Ag.ArmTranCoun();
            armTranCoun_0.Count = 1;
            Ag.TrigTranCoun trigTranCoun_0 = new Ag.TrigTranCoun();
            trigTranCoun_0.Count = len;
            // Points every primary command at the primary channel in one chained assignment.
            sourFuncTrigContOn.Channel = sourFuncModeVolt.Channel = sourFuncShapDC.Channel = sourVoltRangAuto.Channel = sourVoltRangAutoLlimMin.Channel = sourVoltImm.Channel = sourVoltStar.Channel = sourVoltStop.Channel = sourVoltPoin.Channel = sourVoltModeSwe.Channel = sourSweSpac.Channel = sourSweSta.Channel = sourSweRang.Channel = sensCurrProt.Channel = armTranCoun.Channel = trigTranCoun.Channel = this.PrimSmu.Channel;
            // Every synchronous command is pointed at the synchronous channel even when that block
            // is not used.
            sourFuncTrigContOn_0.Channel = sourFuncModeVolt_0.Channel = sourFuncShapDC_0.Channel = sourVoltRangAuto_0.Channel = sourVoltRangAutoLlimMin_0.Channel = sourVoltImm_0.Channel = sourVoltStar_0.Channel = sourVoltStop_0.Channel = sourVoltPoin_0.Channel = sourVoltModeSwe_0.Channel = sourSweSpac_0.Channel = sourSweSta_0.Channel = sourSweRang_0.Channel = sensCurrProt_0.Channel = armTranCoun_0.Channel = trigTranCoun_0.Channel = this.SyncSmu.Channel;
            // Four frame slots are allocated; slots that no channel maps to stay null.
            Ag.ICommand[][] retval = new Ag.ICommand[4][];
            // The array order sets the sequence within the frame, and it differs from the creation
            // order: the voltage-mode command sits after current protection.
            retval[this.PrimSmu.Channel.FrameIndex] = new Ag.ICommand[16] {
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
                    trigTranCoun};
            // The synchronous block is added only when a synchronous channel exists and differs
            // from the primary, so a shared channel is never given two blocks. AddToFrame, not
            // direct assignment, is used because both channels can map to the same frame index.
            if (!(this.SyncSmu.Channel.Equals(Ag.Channel.Null) || this.PrimSmu.Channel.Equals(this.SyncSmu.Channel)))
            {
                AddToFrame(retval, this.SyncSmu.Channel.FrameIndex, new Ag.ICommand[16] {
                        sourFuncTrigContOn_0,
                        sourFuncShapDC_0,
                        sourVoltRangAuto_0,
                        sourVoltRangAutoLlimMin_0,
                        sourVoltImm_0,
                        sourVoltStar_0,
                        sourVoltStop_0,
                        sourVoltPoin_0,
                        sourVoltModeSwe_0,
                        sourSweSpac_0,
                        sourSweSta_0,
                        sourSweRang_0,
                        sensCurrProt_0,
                        sourFuncModeVolt_0,
                        armTranCoun_0,
                        trigTranCoun_0});
            }
            return retval;
        }
        
        protected override Ag.SweepMode GetMode()
        {
            return this.primary.Mode;
        }

        protected override Agilent.B1500.DataModels.IDescriptor GetLocus()
        {
            return this.primary.Mode.Locus;
        }

        /// <summary>
        /// Changes only the locus and keeps the scale family. Any value other than the Double locus
        /// of that family gives Single, and a mode that is neither linear nor log is left as it is.
        /// </summary>
        protected override void SetLocus(Agilent.B1500.DataModels.IDescriptor value)
        {
            if (this.primary.Mode.Locus.Equals(value))
            {
                return;
            }
            if (this.primary.Mode is Ag.LinearSweepMode)
            {
                this.primary.Mode = Ag.LinearSweepMode.Double.Locus.Equals(value) ? (Ag.LinearSweepMode)Ag.LinearSweepMode.Double : (Ag.LinearSweepMode)Ag.LinearSweepMode.Single;
                return;
            }
            if (this.primary.Mode is Ag.LogSweepMode)
            {
                this.primary.Mode = Ag.LogSweepMode.Double.Locus.Equals(value) ? (Ag.LogSweepMode)Ag.LogSweepMode.Double : (Ag.LogSweepMode)Ag.LogSweepMode.Single;
            }
        }
        
        protected override Series GetScale()
        {
            return this.scale;
        }
        
        /// <summary>
        /// Switches primary.Mode to the family that matches the series and keeps the current locus.
        /// Any other value, null included, resets the mode to linear single and the scale to
        /// linear. RecalcStep then replaces the step count when the result is exponential.
        /// </summary>
        protected override void SetScale(Series value)
        {
            if (value is LinearSeries)
            {
                this.primary.Mode = Ag.LinearSweepMode.Double.Locus.Equals(this.primary.Mode.Locus) ? (Ag.LinearSweepMode)Ag.LinearSweepMode.Double : (Ag.LinearSweepMode)Ag.LinearSweepMode.Single;
                this.scale = value;
            }
            else if (value is ExponentialSeries)
            {
                this.primary.Mode = Ag.LogSweepMode.Double.Locus.Equals(this.primary.Mode.Locus) ? (Ag.LogSweepMode)Ag.LogSweepMode.Double : (Ag.LogSweepMode)Ag.LogSweepMode.Single;
                this.scale = value;
            }
            else
            {
                this.primary.Mode = Ag.LinearSweepMode.Single;
                this.scale = SweepScale.Linear;
            }
            this.RecalcStep();
        }

        protected override SeriesSet GetScales()
        {
            return SweepScale.Set;
        }
        
        /// <summary>
        /// Returns the primary count, which is also the synchronous count because the secondary
        /// struct has none.
        /// </summary>
        protected override int GetStep()
        {
            return this.primary.Step;
        }
        
        /// <summary>
        /// Clamps into MinStep to MaxStep: 0 gives 1, 101 stays 101, 3000 gives 2500.
        /// </summary>
        private int ClipStep(int value)
        {
            return System.Math.Max(MinStep, System.Math.Min(MaxStep, value));
        }
        
        protected override void SetStep(int value)
        {
            this.primary.Step = this.ClipStep(value);
        }
        
        protected override Ag.SmuVsRanging GetPrimRanging()
        {
            return this.primary.Ranging;
        }
        
        protected override void SetPrimRanging(Ag.SmuVsRanging value)
        {
            this.primary.Ranging = value;
        }
        
        protected override Ag.SmuVsRangingSet GetPrimRangings()
        {
            return this.PrimSmu.Traits.VsRangings;
        }
        
        /// <summary>
        /// Rounds to the resolution of the range that GetPrimSourceRange picks for the current
        /// start and stop.
        /// </summary>
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetPrimStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.primary.Start, this.GetPrimSourceRange().Resolution);
        }
        
        /// <summary>
        /// A null value means 0 V. The value is checked against the SMU's maximum before it is
        /// stored, so an out-of-range start throws and leaves the old value. RecalcStep follows
        /// because an exponential step count depends on both ends.
        /// </summary>
        protected override void SetPrimStart(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.primary.Start = this.VerifyPrimSource(value == null ? 0 : value.Value);
            this.RecalcStep();
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetPrimStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.primary.Stop, this.GetPrimSourceRange().Resolution);
        }
        
        /// <summary>
        /// A null value means 1 V; otherwise this behaves like SetPrimStart.
        /// </summary>
        protected override void SetPrimStop(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.primary.Stop = this.VerifyPrimSource(value == null ? 1 : value.Value);
            this.RecalcStep();
        }
        
        /// <summary>
        /// When power compliance is not off, returns the stored value with resolution 0 and the
        /// flag false. Otherwise the SMU traits build an auto-ranging current value from it.
        /// </summary>
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetPrimCompliance()
        {
            if (!SetupIntrinsic.IsPwrCmpOff(this.primary.PowerCompliance))
            {
                return SetupIntrinsic.CreateQualifiedDouble(this.primary.Compliance, 0, false);
            }
            return this.PrimSmu.Traits.CreateAutoRangingIsValue(this.primary.Compliance);
        }
        
        /// <summary>
        /// A null value means 0.1. The value must not exceed the SMU's GetMaxIsFor(0) limit.
        /// </summary>
        protected override void SetPrimCompliance(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.primary.Compliance = this.VerifyPrimCompliance(value == null ? 0.1 : value.Value);
        }
        
        protected override double GetPrimComplianceLimit()
        {
            return this.PrimSmu.Traits.GetMaxIsFor(0);
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetPrimPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.primary.PowerCompliance);
        }
        
        protected override void SetPrimPowerCompliance(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
        }
        
        protected override Ag.SmuVsRanging GetSyncRanging()
        {
            return this.secondary.Ranging;
        }
        
        protected override void SetSyncRanging(Ag.SmuVsRanging value)
        {
            this.secondary.Ranging = value;
        }
        
        protected override Ag.SmuVsRangingSet GetSyncRangings()
        {
            return this.SyncSmu.Traits.VsRangings;
        }
        
        /// <summary>
        /// Derives the synchronous levels linearly from the primary's with the base offset and
        /// ratio. For example, offset 0.5 and ratio 2 turn a primary sweep from 0 to 1 into 0.5 to
        /// 2.5.
        /// </summary>
        protected override void SetSyncDomain()
        {
            this.secondary.Start = this.offset + (this.ratio * this.primary.Start);
            this.secondary.Stop = this.offset + (this.ratio * this.primary.Stop);
        }
        
        /// <summary>
        /// Sizes the range for the larger of |start| and |stop|, so a sweep from -2 to 1 asks for a
        /// range covering 2. If the traits throw for that request, it falls back to auto ranging at
        /// the value GetMaxVsFor(0) returns.
        /// </summary>
        protected override Ag.SmuVsRange GetSyncSourceRange()
        {
            try
            {
                return this.SyncSmu.Traits.GetVsRange(this.secondary.Ranging, System.Math.Max(System.Math.Abs(this.secondary.Start), System.Math.Abs(this.secondary.Stop)));
            }
            catch
            {
                return this.SyncSmu.Traits.GetVsRange(Ag.SmuVsRanging.VsAuto, this.SyncSmu.Traits.GetMaxVsFor(0));
            }
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetSyncStart()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Start, this.GetSyncSourceRange().Resolution);
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetSyncStop()
        {
            return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Stop, this.GetSyncSourceRange().Resolution);
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetSyncCompliance()
        {
            if (!SetupIntrinsic.IsPwrCmpOff(this.secondary.PowerCompliance))
            {
                return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Compliance, 0, false);
            }
            return this.SyncSmu.Traits.CreateAutoRangingIsValue(this.secondary.Compliance);
        }
        
        protected override void SetSyncCompliance(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.secondary.Compliance = this.VerifySyncCompliance(value == null ? 0.1 : value.Value);
        }
        
        protected override Agilent.B1500.DataModels.IQualifiedDouble GetSyncPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, this.secondary.PowerCompliance);
        }
        
        protected override void SetSyncPowerCompliance(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
        }
        
        /// <summary>
        /// Stores without checking the voltage limit; used only by the converting constructor, and
        /// Inspect overwrites it through SetSyncDomain.
        /// </summary>
        private void SetSyncStart(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.secondary.Start = value == null ? 0 : value.Value;
        }

        private void SetSyncStop(Agilent.B1500.DataModels.IQualifiedDouble value)
        {
            this.secondary.Stop = value == null ? 1 : value.Value;
        }

        /// <summary>
        /// Works like GetSyncSourceRange, but for the primary SMU and the primary levels.
        /// </summary>
        private Ag.SmuVsRange GetPrimSourceRange()
        {
            try
            {
                return this.PrimSmu.Traits.GetVsRange(this.primary.Ranging, System.Math.Max(System.Math.Abs(this.primary.Start), System.Math.Abs(this.primary.Stop)));
            }
            catch
            {
                return this.PrimSmu.Traits.GetVsRange(Ag.SmuVsRanging.VsAuto, this.PrimSmu.Traits.GetMaxVsFor(0));
            }
        }

        /// <summary>
        /// Only an exponential scale changes the step count: the series computes it from start and
        /// stop, and the result replaces any count set through SetStep. A linear scale keeps the
        /// stored count.
        /// </summary>
        private void RecalcStep()
        {
            ExponentialSeries exponential = this.scale as ExponentialSeries;
            if (exponential != null)
            {
                this.primary.Step = exponential.CalcSampleCount(this.primary.Start, this.primary.Stop);
            }
        }
        
        /// <summary>
        /// The 1.0000001 factor lets small rounding errors through: with a limit of 100, values up
        /// to 100.00001 pass and larger ones throw.
        /// </summary>
        private double VerifyPrimSource(double value)
        {
            double spec = this.PrimSmu.Traits.GetMaxVsFor(0);
            if (System.Math.Abs(value) > (spec * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, spec);
            }
            return value;
        }
        
        /// <summary>
        /// Same tolerance rule as VerifyPrimSource, applied to the primary SMU's current limit from
        /// GetMaxIsFor(0).
        /// </summary>
        private double VerifyPrimCompliance(double value)
        {
            double spec = this.PrimSmu.Traits.GetMaxIsFor(0);
            if (System.Math.Abs(value) > (spec * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfRangeException(this.PrimSmu.Traits.Qualifier.Name, spec);
            }
            return value;
        }
        
        private double VerifyPrimPowerCompliance(double value)
        {
            return value;
        }
        
        /// <summary>
        /// Same tolerance rule as VerifyPrimSource, checked against the synchronous SMU's voltage
        /// limit.
        /// </summary>
        private double VerifySyncSource(double value)
        {
            double spec = this.SyncSmu.Traits.GetMaxVsFor(0);
            if (System.Math.Abs(value) > (spec * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, spec);
            }
            return value;
        }
        
        /// <summary>
        /// Same tolerance rule, checked against the synchronous SMU's current limit.
        /// </summary>
        private double VerifySyncCompliance(double value)
        {
            double spec = this.SyncSmu.Traits.GetMaxIsFor(0);
            if (System.Math.Abs(value) > (spec * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfRangeException(this.SyncSmu.Traits.Qualifier.Name, spec);
            }
            return value;
        }
        
        private double VerifySyncPowerCompliance(double value)
        {
            return value;
        }
        
        /// <summary>
        /// Skipped when power compliance is positive. Otherwise the compliance must fit the smaller
        /// current limit at the two sweep ends: if the limit is 0.1 at start and 0.02 at stop, a
        /// compliance of 0.05 throws.
        /// </summary>
        private void AssertPrimPowerInRange()
        {
            if (this.primary.PowerCompliance > 0)
            {
                return;
            }
            double max = System.Math.Min(this.PrimSmu.Traits.GetMaxIsFor(this.primary.Start), this.PrimSmu.Traits.GetMaxIsFor(this.primary.Stop));
            if (System.Math.Abs(this.primary.Compliance) > (max * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException(this.PrimSmu.Traits.Qualifier.Name, max);
            }
        }
        
        /// <summary>
        /// Same check for the synchronous SMU, using the synchronous levels and compliance.
        /// </summary>
        private void AssertSyncPowerInRange()
        {
            if (this.secondary.PowerCompliance > 0)
            {
                return;
            }
            double max = System.Math.Min(this.SyncSmu.Traits.GetMaxIsFor(this.secondary.Start), this.SyncSmu.Traits.GetMaxIsFor(this.secondary.Stop));
            if (System.Math.Abs(this.secondary.Compliance) > (max * 1.0000001))
            {
                throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException(this.SyncSmu.Traits.Qualifier.Name, max);
            }
        }
        
        /// <summary>
        /// A log sweep needs both ends nonzero and of the same sign, tested as a positive product.
        /// For example, 0.1 to 1 passes, while -1 to 1 or 0 to 1 throws. The synchronous levels are
        /// checked only when a synchronous channel exists.
        /// </summary>
        private void AssertLogSweepPolarityConsistency()
        {
            if (!(this.primary.Mode is Ag.LogSweepMode))
            {
                return;
            }
            if (this.primary.Start * this.primary.Stop <= 0)
            {
                throw new Spa.Primitives.ServiceInterface.SmuLogSweepPolarityException();
            }
            if (this.SyncSmu.Channel.Equals(Ag.Channel.Null))
            {
                return;
            }
            if (this.secondary.Start * this.secondary.Stop <= 0)
            {
                throw new Spa.Primitives.ServiceInterface.SmuLogSweepPolarityException();
            }
        }
        
        /// <summary>
        /// Defaults that pair a linear single mode with a linear scale, matching the rule SetScale
        /// keeps.
        /// </summary>
        public class Default : SmuVSweepIntrinsic.Default
        {
            
            public static readonly Ag.SweepMode Mode = Ag.SweepMode.LinearSingle;
            
            public static readonly Series Scale = SweepScale.Linear;
        }
        
        private struct Primary
        {
            
            public Ag.SweepMode Mode;
            
            public Ag.SmuVsRanging Ranging;
            
            public double Start;
            
            public double Stop;
            
            public int Step;
            
            public double Compliance;
            
            public double PowerCompliance;
        }
        
        private struct Secondary
        {
            
            public Ag.SmuVsRanging Ranging;
            
            public double Start;
            
            public double Stop;

            public double Compliance;

            public double PowerCompliance;
        }
    }
}
