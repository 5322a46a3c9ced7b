/*
 * Models a voltage list sweep on one SMU and turns it into per-frame instrument commands. All
 * settings live in one VoltageSource struct, and the protected Get/Set overrides read and write
 * it. Incoming values get a default when null and pass Verify range checks that throw when a value
 * is out of range. Source values pass through SecureSources, which replaces NaN entries, before
 * they feed the lead bias, inspection or the immediate level in commands. Inspect writes the
 * secured values back and runs the power check, and each ToCommands overload fills only the SMU's
 * own slot of a four-slot frame array.
 */
using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuVStaircaseListSweepIntrinsic : SmuVListSweepIntrinsic
    {
        #region Fields
        /// <summary>
        /// Holds every setting of the sweep; all getters, setters and command builders read this
        /// one struct, so adding a setting means adding a field to VoltageSource.
        /// </summary>
        SmuVStaircaseListSweepIntrinsic.VoltageSource vs;
        #endregion

        #region Construction & Destruction
        /// <summary>
        /// Creates the sweep with default settings on a virtual SMU, for XmlSerializer.
        /// </summary>
        public SmuVStaircaseListSweepIntrinsic()
            : this(new VirtualSmu())
        {
        }
        public SmuVStaircaseListSweepIntrinsic(Smu smu)
            : base(smu)
        {
            // The struct starts with a null ranging and a null source array, so each field is
            // given a value here: Default's ranging, a zeroed array as long as Default's source
            // list, 0.1 current compliance and zero power compliance.
            vs.Ranging = SmuVListSweepIntrinsic.Default.Ranging;
            vs.Sources = new double[SmuVListSweepIntrinsic.Default.Sources.Length];
            for (int i = 0; i < vs.Sources.Length; i++)
                vs.Sources[i] = 0;
            vs.Compliance = 0.1;
            vs.PowerCompliance = 0;
        }
        /// <summary>
        /// Converts any list sweep by pushing each of its values through this class's own setters,
        /// so the same null handling and range checks apply. A value that a setter rejects does not
        /// abort the conversion; that one field falls back to the value used by the Smu
        /// constructor.
        /// </summary>
        public SmuVStaircaseListSweepIntrinsic(SmuVListSweepIntrinsic x)
            : base(x)
        {
            try
            {
                SetRanging(x.RangingValue);
            }
            catch
            {
                vs.Ranging = SmuVListSweepIntrinsic.Default.Ranging;
            }
            try
            {
                SetSources(x.Sources);
            }
            catch
            {
                vs.Sources = new double[SmuVListSweepIntrinsic.Default.Sources.Length];
                for (int i = 0; i < vs.Sources.Length; i++)
                    vs.Sources[i] = 0;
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
                SetPowerCompliance(x.PowerCompliance);
            }
            catch
            {
                vs.PowerCompliance = 0;
            }
        }
        /// <summary>
        /// Used by Clone. VoltageSource is a struct, so assigning it copies the ranging, compliance
        /// and power fields, while the Sources field copies only the array reference, which the
        /// copy then shares with x.
        /// </summary>
        protected SmuVStaircaseListSweepIntrinsic(SmuVStaircaseListSweepIntrinsic x)
            : base((SmuVListSweepIntrinsic)x)
        {
            vs = x.vs;
        }
        #endregion

        #region Operations
        public override object Clone()
        {
            return new SmuVStaircaseListSweepIntrinsic(this);
        }
        /// <summary>
        /// Builds a step bias that starts the SMU at the sweep's first point. The first secured
        /// source is rounded to the resolution of the range that value needs, and the current
        /// compliance is carried over.
        /// </summary>
        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            SmuVStepBiasIntrinsic myBiasIntrinsic = new SmuVStepBiasIntrinsic(Smu);
            myBiasIntrinsic.Source = CreateSource(GetValue(SecureSources(), 0));
            myBiasIntrinsic.Compliance = GetCompliance();
            return myBiasIntrinsic;
        }
        /// <summary>
        /// Each assignment sits inside the Verify call, so the secured sources and the compliance
        /// values are stored before they are checked. If a check throws, the new values stay in vs.
        /// The power check runs last because it reads the stored sources and compliance. The method
        /// returns this for chaining.
        /// </summary>
        public override SmuVListSweepIntrinsic Inspect()
        {
            VerifySources(vs.Sources = SecureSources());
            VerifyCompliance(vs.Compliance = GetCompliance().Value);
            VerifyCompliance(vs.PowerCompliance = GetPowerCompliance().
                Value);
            AssertPowerInRange();
            return this;
        }
        /// <summary>
        /// Produces the full list sweep. The first point, with NaN replaced and rounded to its
        /// range's resolution, is sent as the immediate level before list mode is selected, so the
        /// output already sits at the start value when the list begins. The list itself is
        /// vs.Sources as stored. The current protection uses vs.Compliance, and the other three
        /// frame slots stay null.
        /// </summary>
        public override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands()
        {
            double targetSource = AdjustSource(GetValue(SecureSources(), 0));
            Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] commands =
                new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[4][];
            commands[Smu.Channel.FrameIndex] =
                    new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[10]
                    {
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncTrigContOn
                        {
                            Channel = Smu.Channel},
                            new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncShapDC
                        {
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltRangAuto
                        {
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltRangAutoLlimMin
                        {
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltImm
                        {
                            Channel = Smu.Channel,
                            Source = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltModeList
                        {
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourListVolt
                        {
                            Channel = Smu.Channel,
                            Sources = vs.Sources},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweRang
                        {
                            Channel = Smu.Channel,
                            Mode = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepRangingModes.Best},
                            new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensCurrProt
                        {
                            Channel = Smu.Channel,
                            Protection = vs.Compliance},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncModeVolt
                        {
                            Channel = Smu.Channel}
                    };
            return commands;
        }
        /// <summary>
        /// Produces a one-point sweep at a single entry of the list: start, stop and immediate
        /// level are all the rounded value at outputIndex, with a point count of 1 in linear single
        /// sweep mode. Like the list version, it sets auto voltage ranging with the minimum lower
        /// limit and best sweep ranging.
        /// </summary>
        public override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands(int outputIndex)
        {
            double targetSource = AdjustSource(GetValue(SecureSources(),
                outputIndex));
            Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] commands =
                new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[4][];
            commands[Smu.Channel.FrameIndex] =
                    new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[14]
                    {
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncTrigContOn{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncShapDC{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltRangAuto{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltRangAutoLlimMin{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltImm{
                            Channel = Smu.Channel,
                            Source = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltStar{
                            Channel = Smu.Channel,
                            Start = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltStop{
                            Channel = Smu.Channel,
                            Stop = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltPoin{
                            Channel = Smu.Channel,
                            Points = 1},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltModeSwe{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSpac{
                            Channel = Smu.Channel,
                            Mode   = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode.LinearSingle},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSta{
                            Channel = Smu.Channel,
                            Mode  = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode.LinearSingle},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweRang{
                            Channel = Smu.Channel,
                            Mode = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepRangingModes.Best},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensCurrProt{
                            Channel = Smu.Channel,
                            Protection = vs.Compliance},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncModeVolt{
                            Channel = Smu.Channel}
                        };
            return commands;
        }
        /// <summary>
        /// Builds the same one-point sweep at outputIndex as the overload above, but with 12
        /// commands because the auto voltage range commands are left out; the rest of the order is
        /// unchanged.
        /// </summary>
        public override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands(int outputIndex, int outputOrder)
        {
            double targetSource = AdjustSource(GetValue(SecureSources(),
                outputIndex));
            Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] commands =
                new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[4][];
            commands[Smu.Channel.FrameIndex] =
                    new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[12]
                    {
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncTrigContOn{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncShapDC{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltImm{
                            Channel = Smu.Channel,
                            Source = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltStar{
                            Channel = Smu.Channel,
                            Start = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltStop{
                            Channel = Smu.Channel,
                            Stop = targetSource},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltPoin{
                            Channel = Smu.Channel,
                            Points = 1},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourVoltModeSwe{
                            Channel = Smu.Channel},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSpac{
                            Channel = Smu.Channel,
                            Mode   = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode.LinearSingle},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweSta{
                            Channel = Smu.Channel,
                            Mode  = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode.LinearSingle},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourSweRang{
                            Channel = Smu.Channel,
                            Mode = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepRangingModes.Best},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensCurrProt{
                            Channel = Smu.Channel,
                            Protection = vs.Compliance},
                        new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourFuncModeVolt{
                            Channel = Smu.Channel}
                        };
            return commands;
        }
        protected override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging GetRanging()
        {
            return vs.Ranging;
        }
        /// <summary>
        /// The cast to object forces a reference test for null, so any == operator defined on
        /// SmuVsRanging does not take part; a null ranging is stored as VsAuto.
        /// </summary>
        protected override void SetRanging(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging value)
        {
            vs.Ranging = (object)value == null ?
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging.VsAuto : value;
        }
        /// <summary>
        /// The set of allowed rangings comes from the SMU traits rather than from stored state.
        /// </summary>
        protected override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet GetRangings()
        {
            return Traits.VsRangings;
        }
        /// <summary>
        /// Each call builds a new table from the current secured sources, so changing the returned
        /// table does not change the sweep.
        /// </summary>
        protected override Agilent.B1500.DataModels.QualifiedDoubleTable GetSources()
        {
            return CreateTable();
        }
        /// <summary>
        /// A null table resets the sweep to a zero-filled list as long as Default's source list.
        /// Otherwise the table's depth must lie between 1 and 10001 inclusive or the length
        /// exception is thrown. Only value[0] is used, and every entry is checked against the
        /// voltage limit before it is stored, so a failed check leaves vs.Sources unchanged.
        /// </summary>
        protected override void SetSources(Agilent.B1500.DataModels.QualifiedDoubleTable value)
        {
            if ((object)value == null)
            {
                vs.Sources = VerifySources(Clone(SecureDefaultSources()));
                return;
            }
            if ((value.Depth < 1) || (value.Depth > 10001))
                throw new Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, 1, 10001);
            vs.Sources = VerifySources(Clone(value[0]));
        }
        /// <summary>
        /// The stored compliance is returned wrapped by the traits as an auto ranging current
        /// value.
        /// </summary>
        protected override IQualifiedDouble GetCompliance()
        {
            return Traits.CreateAutoRangingIsValue(vs.Compliance);
        }
        /// <summary>
        /// A null value restores the 0.1 default. Any value is checked against the maximum current
        /// at 0 V before it is stored, and a value over that limit throws and leaves the old
        /// compliance in place.
        /// </summary>
        protected override void SetCompliance(IQualifiedDouble value)
        {
            vs.Compliance = VerifyCompliance((object)value == null ? 0.1 : value.
                Value);
        }
        /// <summary>
        /// The limit is the traits' maximum current for a 0 V source, which is the same limit
        /// VerifyCompliance applies.
        /// </summary>
        protected override double GetComplianceLimit()
        {
            return Traits.GetMaxIsFor(0);
        }
        protected override IQualifiedDouble GetPowerCompliance()
        {
            return SetupIntrinsic.CreatePwrCmp(Smu, vs.PowerCompliance);
        }
        protected override void SetPowerCompliance(IQualifiedDouble value)
        {
        }
        /// <summary>
        /// The point count is the length of the stored list, so it throws if Sources is null.
        /// </summary>
        protected override int GetCount()
        {
            return vs.Sources.Length;
        }
        protected override Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging GetRangingValue()
        {
            return vs.Ranging;
        }
        protected override double[] GetSourcesValue()
        {
            return vs.Sources;
        }
        protected override double GetComplianceValue()
        {
            return vs.Compliance;
        }
        protected override double GetPowerComplianceValue()
        {
            return vs.PowerCompliance;
        }
        #endregion

        #region Auxiliaries
        /// <summary>
        /// Pairs a copy of the secured sources with a qualifier that reflects the current ranging,
        /// either auto or fixed resolution.
        /// </summary>
        QualifiedDoubleTable CreateTable()
        {
            return new QualifiedDoubleTable(Clone(SecureSources()),
                GetSourceQualifier());
        }
        /// <summary>
        /// Returns the smallest of the per-point current limits, so the compliance must fit the
        /// most restrictive point. For example, if GetMaxIsFor gave 0.1 for 0 and 0.05 for 20,
        /// sources {0, 20} would give 0.05. An empty list throws at sources[0].
        /// </summary>
        double GetMaxIsForSources()
        {
            double[] sources = SecureSources();
            double maxValue = Traits.GetMaxIsFor(sources[0]);
            for (int i = 1; i < sources.Length; i++)
                maxValue = Math.Min(maxValue, Traits.GetMaxIsFor(sources[i]));
            return maxValue;
        }
        /// <summary>
        /// Picks the voltage range for the stored ranging and the list's peak value. If that lookup
        /// throws for any reason, it falls back to the auto range sized for the maximum voltage at
        /// 0 current, so callers always get a range.
        /// </summary>
        Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRange GetSourceRange()
        {
            try
            {
                return Traits.GetVsRange(vs.Ranging,
                    GetPeak(SecureSources()));
            }
            catch
            {
                return Traits.GetVsRange(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging.VsAuto,
                    Traits.GetMaxVsFor(0));
            }
        }
        /// <summary>
        /// Works like the overload above but sizes the range for one target value instead of the
        /// list peak; CreateSource uses it for each point it rounds.
        /// </summary>
        Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRange GetSourceRange(double target)
        {
            try
            {
                return Traits.GetVsRange(vs.Ranging, target);
            }
            catch
            {
                return Traits.GetVsRange(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging.VsAuto,
                    Traits.GetMaxVsFor(0));
            }
        }
        /// <summary>
        /// With auto ranging the qualifier comes from the traits; with a fixed ranging it carries
        /// the resolution of the range the peak value selects.
        /// </summary>
        IQualifiedDouble GetSourceQualifier()
        {
            return vs.Ranging is Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsAutoRanging ?
                Traits.CreateAutoRangingVsValue(0) : SetupIntrinsic.CreateQualifiedDouble(0, GetSourceRange().Resolution);
        }
        /// <summary>
        /// Wraps the value with the resolution of the range chosen for that value, through
        /// SetupIntrinsic.CreateQualifiedDouble; AdjustSource keeps only the resulting number.
        /// </summary>
        IQualifiedDouble CreateSource(double value)
        {
            return SetupIntrinsic.CreateQualifiedDouble(value, GetSourceRange(value).Resolution);
        }
        double AdjustSource(double target)
        {
            return CreateSource(target).Value;
        }
        /// <summary>
        /// Checks every entry and returns the same array, which lets callers verify and store in
        /// one expression. The first bad entry throws.
        /// </summary>
        double[] VerifySources(double[] values)
        {
            for (int i = 0; i < values.Length; i++)
                VerifySource(values[i]);
            return values;
        }
        /// <summary>
        /// The limit is the maximum voltage at 0 current for every value, and the factor 1.0000001
        /// allows a relative excess of one part in ten million. For example, with a max of 100 the
        /// check accepts up to 100.00001 and throws above that.
        /// </summary>
        double VerifySource(double value)
        {
            double max = Traits.GetMaxVsFor(0);
            if (Math.Abs(value) > max * 1.0000001)
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException
                    (Traits.Qualifier.Name, max);
            return value;
        }
        /// <summary>
        /// Applies the same one-part-in-ten-million tolerance to the magnitude of the current
        /// compliance against the maximum current at 0 V.
        /// </summary>
        double VerifyCompliance(double value)
        {
            double max = Traits.GetMaxIsFor(0);
            if (Math.Abs(value) > max * 1.0000001)
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuICmpOutOfRangeException
                    (Traits.Qualifier.Name, max);
            return value;
        }
        /// <summary>
        /// Builds a fresh zero-filled array as long as Default's source list each time it is
        /// called.
        /// </summary>
        double[] SecureDefaultSources()
        {
            double[] sources = new double[SmuVListSweepIntrinsic.Default.Sources.Length];
            for (int i = 0; i < sources.Length; i++)
                sources[i] = 0;
            return sources;
        }
        double[] SecureSources()
        {
            return SecureSources(vs.Sources, 0);
        }
        /// <summary>
        /// Returns a new array of the same length, with NaN entries replaced and all other entries
        /// kept as they are; the input array is not modified. A null input throws.
        /// </summary>
        double[] SecureSources(double[] value, double fallback)
        {
            double[] sources = new double[value.Length];
            for (int i = 0; i < sources.Length; i++)
                sources[i] = SecureSource(value[i], fallback);
            return sources;
        }
        /// <summary>
        /// Only NaN is replaced. The replacement is SetupIntrinsic.AbsMin of the maximum voltage at
        /// 0 current and the fallback, which is 0 when called through the parameterless
        /// SecureSources.
        /// </summary>
        double SecureSource(double value, double fallback)
        {
            if (!double.IsNaN(value))
                return value;
            return SetupIntrinsic.AbsMin(Traits.GetMaxVsFor(0), fallback);
        }
        /// <summary>
        /// A positive power compliance skips the check. At zero or below, the magnitude of the
        /// current compliance must not exceed the lowest current limit across all points, with the
        /// same 1.0000001 tolerance, or SmuICmpOutOfPowerRangeException is thrown.
        /// </summary>
        void AssertPowerInRange()
        {
            if (vs.PowerCompliance > 0)
                return;
            double max = GetMaxIsForSources();
            if (Math.Abs(vs.Compliance) > max * 1.0000001)
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException
                    (Traits.Qualifier.Name, max);
        }
        #endregion

        #region Helper Classes, Enumerations, Structs
        /// <summary>
        /// This is a value type, so the field vs is copied whole on assignment. The Sources array
        /// inside it is a reference and is not duplicated by that copy.
        /// </summary>
        struct VoltageSource
        {
            public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging Ranging;
            public double[] Sources;
            public double Compliance;
            public double PowerCompliance;
        }
        #endregion
    }
}
