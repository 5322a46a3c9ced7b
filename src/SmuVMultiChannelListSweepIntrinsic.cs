/*
 * Holds one SMU's voltage list sweep settings (ranging, source list, current compliance and power
 * compliance) in a private struct and turns them into instrument command arrays. Constructors fill
 * the struct either from defaults or from another list sweep. When copying one setting from
 * another sweep throws, that setting falls back to its default. Setters check values against
 * Traits limits before storing them. Getters and command builders read the source list through
 * SecureSources, which returns a new copy with NaN entries replaced. Inspect writes these secured
 * values back, re-checks them and tests the compliance against the current limit of every source.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using System;

    using Agilent.B1500.DataModels;

    using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;




    /// <summary>
    /// Multi Channel version of the Voltage IV list sweep
    /// </summary>
    public class SmuVMultiChannelListSweepIntrinsic : Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuVListSweepIntrinsic
    {
        /// <summary>
        /// All settings live in this one struct; the base class reads them through the Get...Value
        /// overrides below.
        /// </summary>
        private VoltageSource vs;

        /// <summary>Creates the sweep with default settings on a virtual SMU, for XmlSerializer.</summary>
        public SmuVMultiChannelListSweepIntrinsic()
            : this(new VirtualSmu())
        {
        }

        /// <summary>Creates the sweep with default settings for the given SMU.</summary>
        public SmuVMultiChannelListSweepIntrinsic(Smu smu)
            : base(smu)
        {
            // Ranging, Sources, Compliance and PowerCompliance.
            this.vs.Ranging = Default.Ranging;

            // Sizes the list to Default.Sources.Length and writes 0 to each entry.
            this.vs.Sources = new double[Default.Sources.Length];
            for (int count = 0; count < this.vs.Sources.Length; count++)
            {
                this.vs.Sources[count] = 0;
            }

            // 0.1 is also the value the copying constructor uses when copying compliance throws.
            this.vs.Compliance = 1E-1;

            // A power compliance of 0 or less makes AssertPowerInRange check Compliance against
            // every source's current limit.
            this.vs.PowerCompliance = 0;
        }

        /// <summary>Creates the sweep from the settings of another list sweep.</summary>
        public SmuVMultiChannelListSweepIntrinsic(SmuVListSweepIntrinsic x)
            : base(x)
        {
            // Ranging.
            try
            {
                // Each setting is copied in its own try block, so one bad value falls back to its
                // default without losing the others; SetRanging turns a null ranging into VsAuto.
                this.SetRanging(x.RangingValue);
            } catch (Exception)
            {
                this.vs.Ranging = Default.Ranging;
            }

            // Sources.
            try
            {
                // SetSources throws for a table depth outside 1 to 10001 or for any voltage beyond
                // the source limit; in either case the list reverts to zeros of the default
                // length.
                this.SetSources(x.Sources);
            } catch (Exception)
            {
                this.vs.Sources = new double[Default.Sources.Length];
                for (int count = 0; count < this.vs.Sources.Length; count++)
                {
                    this.vs.Sources[count] = 0;
                }
            }

            // Compliance.
            try
            {
                // Both compliance values are checked against the current limit
                // Traits.GetMaxIsFor(0), with a small tolerance.
                this.vs.Compliance = this.VerifyCompliance(x.ComplianceValue);
            } catch (Exception)
            {
                this.vs.Compliance = 1E-1;
            }

            // PowerCompliance.
            try
            {
                this.vs.PowerCompliance = this.VerifyCompliance(x.PowerComplianceValue);
            } catch (Exception)
            {
                this.vs.PowerCompliance = 0;
            }
        }

        /// <summary>
        /// Used by Clone. Copying the struct copies Ranging, Compliance and PowerCompliance, but
        /// both objects then refer to the same Sources array. After construction the class only
        /// ever replaces that array and never writes single elements into it.
        /// </summary>
        protected SmuVMultiChannelListSweepIntrinsic(SmuVMultiChannelListSweepIntrinsic x)
            : base(x)
        {
            this.vs = x.vs;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // Overload resolution picks the protected copy constructor here, because this is a
            // SmuVMultiChannelListSweepIntrinsic, so no per-setting validation runs.
            return new SmuVMultiChannelListSweepIntrinsic(this);
        }

        /// <inheritdoc/>
        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            // The lead bias is a step bias at the first secured list entry, adjusted to the source
            // range resolution, with the same compliance that GetCompliance reports.
            SmuVStepBiasIntrinsic primitive = new SmuVStepBiasIntrinsic(this.Smu);
            primitive.Source = this.CreateSource(SmuVListSweepIntrinsic.GetValue(this.SecureSources(), 0));
            primitive.Compliance = this.GetCompliance();
            return primitive;
        }

        /// <inheritdoc/>
        public override SmuVListSweepIntrinsic Inspect()
        {
            // Each value is stored before it is checked, so a failing check leaves the new value
            // already stored. Sources are written back with NaN entries replaced. Compliance takes
            // GetCompliance().Value, which comes from Traits.CreateAutoRangingIsValue when
            // SetupIntrinsic.IsPwrCmpOff reports the power compliance as off.
            this.VerifySources(this.vs.Sources = this.SecureSources());
            this.VerifyCompliance(this.vs.Compliance = this.GetCompliance().Value);
            this.VerifyCompliance(this.vs.PowerCompliance = this.GetPowerCompliance().Value);
            // Runs last so it sees the values stored by the three lines above.
            this.AssertPowerInRange();
            return this;
        }

        /// <inheritdoc/>
        public override ICommand[][] ToCommands()
        {
            // Can't trust the 2 task methods to secure the measurement.
            double peakTarget = this.AdjustSource(SmuVListSweepIntrinsic.GetValue(this.SecureSources(), 0));

            // Transient State.
            SourFuncTrigContOn SourFuncTrigCont = new SourFuncTrigContOn();
            SourFuncModeVolt SourFuncMode = new SourFuncModeVolt();
            SourFuncShapDC SourFuncShap = new SourFuncShapDC();

            // Source Voltage Ranging setup.
            SourVoltRangAuto SourVoltRang = new SourVoltRangAuto();
            // Auto voltage ranging, with the lower limit command added.
            SourVoltRangAutoLlimMin SourVoltRangAutoLlim = new SourVoltRangAutoLlimMin();

            // Source Voltage.
            SourVoltImm SourVolt = new SourVoltImm { Source = peakTarget };
            SourVoltModeList SourVoltMode = new SourVoltModeList();
            // The whole secured list is sent, while SourVolt carries only the first entry adjusted
            // to the range resolution.
            SourListVolt SourListV = new SourListVolt() { Sources = this.SecureSources() };

            // Sweep Parameter Setting.
            SourSweRang SourSwepRang = new SourSweRang { Mode = SweepRangingModes.Best };

            // Compliance.
            SensCurrProt SenseCurrProt = new SensCurrProt() { Protection = this.vs.Compliance };

            // Binds every command to this SMU's channel in one chained assignment; a command added
            // above must also be added to this chain and to the array below.
            SourFuncTrigCont.Channel = SourFuncMode.Channel = SourFuncShap.Channel = SourVoltRang.Channel = SourVoltRangAutoLlim.Channel = SourVolt.Channel = SourVoltMode.Channel = SourListV.Channel = SourSwepRang.Channel = SenseCurrProt.Channel = this.Smu.Channel;

            // combine parameters for output
            ICommand[][] commands = new ICommand[4][];
            // Four frame slots; only the slot at Channel.FrameIndex is filled and the rest stay
            // null, so a FrameIndex outside 0 to 3 throws IndexOutOfRangeException. The array
            // order, with SourFuncMode last, is the order returned, not the declaration order.
            commands[this.Smu.Channel.FrameIndex] =
                new ICommand[] { SourFuncTrigCont, SourFuncShap, SourVoltRang, SourVoltRangAutoLlim, SourVolt, SourVoltMode, SourListV, SourSwepRang, SenseCurrProt, SourFuncMode };
            return commands;
        }

        /// <inheritdoc/>
        public override ICommand[][] ToCommands(int outputIndex)
        {
            // Builds a one-point linear sweep whose start and stop are both the adjusted list
            // entry at outputIndex, so the output holds that single voltage.
            short mult = 1;
            // Can't trust the 2 task methods to secure the measurement.
            double peakTarget = this.AdjustSource(SmuVListSweepIntrinsic.GetValue(this.SecureSources(), outputIndex));

            // Transient State.
            SourFuncTrigContOn SourFuncTrigCont = new SourFuncTrigContOn();
            SourFuncModeVolt SourFuncMode = new SourFuncModeVolt();
            SourFuncShapDC SourFuncShap = new SourFuncShapDC();

            // Source Voltage Ranging setup.
            SourVoltRangAuto SourVoltRang = new SourVoltRangAuto();
            SourVoltRangAutoLlimMin SourVoltRangAutoLlim = new SourVoltRangAutoLlimMin();

            // Source Voltage.
            SourVoltImm SourVolt = new SourVoltImm { Source = peakTarget };

            // Sweep Paramater Setting.
            SourVoltStar LinMinVolt = new SourVoltStar() { Start = peakTarget };
            SourVoltStop LinMaxVolt = new SourVoltStop() { Stop = peakTarget };
            // mult stays 1, giving one sweep point.
            SourVoltPoin LinPoints = new SourVoltPoin() { Points = mult };
            SourVoltModeList SourVoltMode = new SourVoltModeList();

            SourSweSpac SourSwepSpac = new SourSweSpac { Mode = SweepMode.LinearSingle };
            SourSweSta SourSwepSta = new SourSweSta { Mode = SweepMode.LinearSingle };
            SourSweRang SourSwepRang = new SourSweRang { Mode = SweepRangingModes.Best };

            //Compliance.
            SensCurrProt SenseCurrProt = new SensCurrProt() { Protection = this.vs.Compliance };

            // Same channel binding as in the parameterless overload, extended by the start, stop,
            // points, spacing and sweep-state commands.
            SourFuncTrigCont.Channel = SourFuncMode.Channel = SourFuncShap.Channel = SourVoltRang.Channel = SourVoltRangAutoLlim.Channel = SourVolt.Channel = LinMinVolt.Channel = LinMaxVolt.Channel = LinPoints.Channel = SourVoltMode.Channel = SourSwepSpac.Channel = SourSwepSta.Channel = SourSwepRang.Channel = SenseCurrProt.Channel = this.Smu.Channel;


            // combine parameters for output
            ICommand[][] commands = new ICommand[4][];
            // Same frame-slot rule as above: only the slot at FrameIndex is set.
            commands[this.Smu.Channel.FrameIndex] =
                new ICommand[] { SourFuncTrigCont, SourFuncShap, SourVoltRang, SourVoltRangAutoLlim, SourVolt,LinMinVolt,LinMaxVolt,LinPoints, SourVoltMode, SourSwepSpac,SourSwepSta, SourSwepRang, SenseCurrProt, SourFuncMode };
            return commands;
        }

        /// <inheritdoc/>
        public override ICommand[][] ToCommands(int outputIndex, int outputOrder)
        {
            // Can't trust the 2 task methods to secure the measurement.
            double peakTarget = this.AdjustSource(SmuVListSweepIntrinsic.GetValue(this.SecureSources(), outputIndex));

            // Transient State.
            SourFuncTrigContOn SourFuncTrigCont = new SourFuncTrigContOn();
            // Matches the one-argument overload except that the two voltage ranging commands are
            // neither built nor sent.
            SourFuncModeVolt SourFuncMode = new SourFuncModeVolt();
            SourFuncShapDC SourFuncShap = new SourFuncShapDC();

           
            // Source Voltage.
            SourVoltImm SourVolt = new SourVoltImm { Source = peakTarget };

            // Sweep Paramater Setting.
            SourVoltStar LinMinVolt = new SourVoltStar() { Start = peakTarget };
            SourVoltStop LinMaxVolt = new SourVoltStop() { Stop = peakTarget };
            SourVoltPoin LinPoints = new SourVoltPoin() { Points = 1};
            SourVoltModeList SourVoltMode = new SourVoltModeList();

            SourSweSpac SourSwepSpac = new SourSweSpac { Mode = SweepMode.LinearSingle };
            SourSweSta SourSwepSta = new SourSweSta { Mode = SweepMode.LinearSingle };
            SourSweRang SourSwepRang = new SourSweRang { Mode = SweepRangingModes.Best };

            //Compliance.
            SensCurrProt SenseCurrProt = new SensCurrProt() { Protection = this.vs.Compliance };

            // With no ranging commands to bind, this chain is shorter than in the other overloads.
            SourFuncTrigCont.Channel = SourFuncMode.Channel = SourFuncShap.Channel = SourVolt.Channel = LinMinVolt.Channel = LinMaxVolt.Channel = LinPoints.Channel = SourVoltMode.Channel = SourSwepSpac.Channel = SourSwepSta.Channel = SourSwepRang.Channel = SenseCurrProt.Channel = this.Smu.Channel;


            // combine parameters for output
            ICommand[][] commands = new ICommand[4][];
            commands[this.Smu.Channel.FrameIndex] =
                new ICommand[] { SourFuncTrigCont, SourFuncShap, SourVolt,LinMinVolt,LinMaxVolt,LinPoints, SourVoltMode, SourSwepSpac,SourSwepSta, SourSwepRang, SenseCurrProt, SourFuncMode };
            return commands;
        }

        /// <inheritdoc/>
        protected override SmuVsRanging GetRanging()
        {
            return this.vs.Ranging;
        }

        /// <inheritdoc/>
        protected override void SetRanging(SmuVsRanging value)
        {
            // A null value means auto ranging, so the stored ranging is never null after this
            // call.
            this.vs.Ranging = value == null ? SmuVsRanging.VsAuto : value;
        }

        /// <inheritdoc/>
        protected override SmuVsRangingSet GetRangings()
        {
            return Traits.VsRangings;
        }

        /// <inheritdoc/>
        protected override QualifiedDoubleTable GetSources()
        {
            // Returns a new table on each call, built from a copy of the secured sources, so edits
            // to it never reach vs.Sources.
            return this.CreateTable();
        }

        /// <inheritdoc/>
        protected override void SetSources(QualifiedDoubleTable value)
        {
            // A null table restores the default-length list from SecureDefaultSources, copied and
            // verified.
            if (value == null)
            {
                this.vs.Sources = this.VerifySources(Clone(this.SecureDefaultSources()));
                return;
            }

            // A depth of 0 or above 10001 is rejected; for example, a depth of 10002 throws with
            // bounds 1 and 10001.
            if (value.Depth < 1 || value.Depth > 10001)
            {
                throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, 1, 10001);
            }

            
            // Only value[0] is kept, cloned so that later changes to the table leave the stored
            // list alone. NaN entries pass VerifySource, because comparisons with NaN are false,
            // and SecureSources replaces them later.
            this.vs.Sources = this.VerifySources(SmuVListSweepIntrinsic.Clone(value[0]));
        }

        /// <inheritdoc/>
        protected override IQualifiedDouble GetCompliance()
        {
            // IsPwrCmpOff decides between an auto-ranging current value and a plain qualified
            // value built with 0.0 and false.
            if (SetupIntrinsic.IsPwrCmpOff(this.PowerComplianceValue))
            {
                // Auto Compliance.
                return Traits.CreateAutoRangingIsValue(this.vs.Compliance);
            }

            return SetupIntrinsic.CreateQualifiedDouble(this.vs.Compliance, 0.0D, false);
        }

        /// <inheritdoc/>
        protected override void SetCompliance(IQualifiedDouble value)
        {
            // A null value re-verifies the current compliance instead of changing it.
            this.vs.Compliance = this.VerifyCompliance(value == null ? this.vs.Compliance : value.Value);
        }

        /// <inheritdoc/>
        protected override double GetComplianceLimit()
        {
            // The limit Traits gives for a source value of 0, the same bound VerifyCompliance
            // uses.
            return Traits.GetMaxIsFor(0);
        }

        /// <inheritdoc/>
        protected override IQualifiedDouble GetPowerCompliance()
        {
            // Built again on every call from the SMU and the stored power compliance.
            return SetupIntrinsic.CreatePwrCmp(this.Smu, this.PowerComplianceValue);

        }

        /// <inheritdoc/>
        protected override void SetPowerCompliance(IQualifiedDouble value)
        {
        }

        /// <inheritdoc/>
        protected override int GetCount()
        {
            // Counts the raw entries, NaN included, so it matches the length of every secured
            // copy.
            return this.vs.Sources.Length;
        }

        /// <inheritdoc/>
        protected override SmuVsRanging GetRangingValue()
        {
            return this.vs.Ranging;
        }

        /// <inheritdoc/>
        protected override double[] GetSourcesValue()
        {
            return this.vs.Sources;
        }

        /// <inheritdoc/>
        protected override double GetComplianceValue()
        {
            return this.vs.Compliance;
        }

        /// <inheritdoc/>
        protected override double GetPowerComplianceValue()
        {
            return this.vs.PowerCompliance;
        }

        /// <summary>
        /// The qualifier attached to the table depends on the ranging; see GetSourceQualifier.
        /// </summary>
        private QualifiedDoubleTable CreateTable()
        {
            // Clone the data for protection against modification. 
            return new QualifiedDoubleTable(SmuVListSweepIntrinsic.Clone(this.SecureSources()), this.GetSourceQualifier());
        }

        /// <summary>
        /// Returns the smallest current limit over all secured sources, which is the tightest bound
        /// for a single compliance. For example, if Traits gave 0.1 for one entry and 0.05 for
        /// another, the result is 0.05. An empty list throws at sources[0].
        /// </summary>
        private double GetMaxIsForSources()
        {
            double[] sources = this.SecureSources();
            double limit = Traits.GetMaxIsFor(sources[0]);
            for (int loop = 1; loop < sources.Length; loop++)
            {
                limit = Math.Min(limit, Traits.GetMaxIsFor(sources[loop]));
            }

            return limit;
        }

        /// <summary>
        /// The range is chosen for the peak of the secured list; if Traits throws, auto ranging at
        /// Traits.GetMaxVsFor(0) is used so that a range is always returned.
        /// </summary>
        private SmuVsRange GetSourceRange()
        {
            try
            {
                return Traits.GetVsRange(this.vs.Ranging, SmuVListSweepIntrinsic.GetPeak(this.SecureSources()));
            } catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        /// <summary>
        /// Same fallback as above, but for a single target value; used when adjusting one source.
        /// </summary>
        private SmuVsRange GetSourceRange(double target)
        {
            try
            {
                return Traits.GetVsRange(this.vs.Ranging, target);
            } catch
            {
                return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
            }
        }

        /// <summary>
        /// Auto ranging gives an auto-ranging qualifier; a fixed ranging gives one that carries
        /// that range's resolution.
        /// </summary>
        private IQualifiedDouble GetSourceQualifier()
        {
            if (this.vs.Ranging is SmuVsAutoRanging)
            {
                return Traits.CreateAutoRangingVsValue(0);
            }

            return SetupIntrinsic.CreateQualifiedDouble(0, this.GetSourceRange().Resolution);
        }

        private IQualifiedDouble CreateSource(double value)
        {
            return SetupIntrinsic.CreateQualifiedDouble(value, this.GetSourceRange(value).Resolution);
        }

        /// <summary>
        /// Keeps only the Value of the qualified double, so command voltages are whatever
        /// CreateQualifiedDouble derives from the target and the resolution.
        /// </summary>
        private double AdjustSource(double target)
        {
            return this.CreateSource(target).Value;
        }

        /// <summary>
        /// Returns the same array it checked, so callers can verify and assign in one expression;
        /// it stops at the first out-of-range entry.
        /// </summary>
        private double[] VerifySources(double[] values)
        {
            for (int loop = 0; loop < values.Length; loop++)
            {
                this.VerifySource(values[loop]);
            }

            return values;
        }

        private double VerifySource(double value)
        {
            double limit = Traits.GetMaxVsFor(0);
            // The factor 1.0000001 tolerates rounding: with a limit of 100, 100.00001 passes and
            // 100.0001 throws. Math.Abs makes negative values meet the same bound.
            if (Math.Abs(value) > limit * 1.0000001)
            {
                // [1059:SMU[%1] Source Output Value Out of Range]
                throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, limit);
            }

            return value;
        }

        private double VerifyCompliance(double value)
        {
            double limit = Traits.GetMaxIsFor(0);
            // Same tolerance as VerifySource, applied to the current limit for a source value of
            // 0.
            if (Math.Abs(value) > limit * 1.0000001)
            {
                // [1063:SMU[%1] Compliance Current Value Outof Range]
                throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, limit);
            }

            return value;
        }

        /// <summary>
        /// Every entry is the secured form of NaN with fallback 0.
        /// </summary>
        private double[] SecureDefaultSources()
        {
            double[] result = new double[Default.Sources.Length];
            for (int count = 0; count < result.Length; count++)
            {
                result[count] = this.SecureSource(double.NaN, 0);
            }

            return result;
        }

        private double[] SecureSources()
        {
            // Secured copies use a fallback of 0 for NaN entries.
            return this.SecureSources(this.vs.Sources, 0);
        }

        private double[] SecureSources(double[] value, double fallback)
        {
            // Always a new array, so callers can keep or pass on the result without sharing
            // vs.Sources; a null value throws.
            double[] result = new double[value.Length];
            for (int loop = 0; loop < result.Length; loop++)
            {
                result[loop] = this.SecureSource(value[loop], fallback);
            }

            return result;
        }

        private double SecureSource(double value, double fallback)
        {
            // Finite and infinite values pass unchanged; only NaN is replaced.
            if (!double.IsNaN(value))
            {
                return value;
            }

            // The replacement is SetupIntrinsic.AbsMin of the voltage limit and the fallback.
            return SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0), fallback);
        }

        private void AssertPowerInRange()
        {
            // A positive power compliance skips the check; 0 or a negative value enforces it.
            if (this.vs.PowerCompliance > 0)
            {
                return;
            }

            double limit = this.GetMaxIsForSources();
            // Compliance must fit the tightest per-source current limit, with the same 1.0000001
            // tolerance.
            if (Math.Abs(this.vs.Compliance) > limit * 1.0000001)
            {
                // [1065:SMU[%1] Compliance Current Value is Out of Power Range]
                throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, limit);
            }
        }

        /// <summary>
        /// A mutable struct; because vs is a field rather than a property, assignments such as
        /// this.vs.Compliance = ... change the stored copy in place.
        /// </summary>
        private struct VoltageSource
        {
            public SmuVsRanging Ranging;

            /// <summary>
            /// The raw list as set, which may hold NaN; code that needs usable values reads it
            /// through SecureSources.
            /// </summary>
            public double[] Sources;

            public double Compliance;

            public double PowerCompliance;
        }
    }
}
