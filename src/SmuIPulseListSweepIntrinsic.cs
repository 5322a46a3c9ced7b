namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
    using System;
    using System.Xml.Serialization;

    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;

    /// <summary>
    /// SMU-I List Sweep Intrinsic for SMU-I Pulsed Pulse Output.
    /// </summary>
    /// <remarks>
    /// Tertiary class. Don't inherit/derive from this class.
    /// </remarks>
    public class SmuIPulseListSweepIntrinsic : SmuIListSweepIntrinsic, ISmuIPulseIntrinsic {
        /// <summary>
        /// Work area.
        /// </summary>
        private CurrentSource cs;

        /// <summary>
        /// Pre-defined default value.
        /// </summary>
        public class Default : Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuIListSweepIntrinsic.Default {
            /// <summary>
            /// Pre-defined default value for pulse base.
            /// </summary>
            public const double PulseBase = 0;
        }

        /// <summary>
        /// Current source work area.
        /// </summary>
        private struct CurrentSource {
            public SmuIsRanging Ranging;
            public double PulseBase;
            public double[] Sources;
            public double Compliance;
            public double PowerCompliance;
        }

        /// <summary>
        /// SMU-I List Sweep Intrinsic on a virtual SMU, for XmlSerializer.
        /// </summary>
        public SmuIPulseListSweepIntrinsic() : this(new VirtualSmu()) {
        }

        /// <summary>
        /// SMU-I List Sweep Intrinsic for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <param name="smu">Bound SMU actor.</param>
        public SmuIPulseListSweepIntrinsic(Smu smu) : base(smu) {
            // Defaults match the copy constructor's fallbacks: zero base, zero sources, compliance
            // 1 and power compliance 0.
            cs.Ranging = Default.Ranging;
            cs.PulseBase = 0;
            // The source list length follows the inherited default list, with every peak set to
            // zero.
            cs.Sources = new double[Default.Sources.Length];
            for (var fi = 0; fi < cs.Sources.Length; fi++) {
                cs.Sources[fi] = 0;
            }
            cs.Compliance = 1;
            cs.PowerCompliance = 0;
        }

        /// <summary>
        /// SMU-I List Sweep Intrinsic for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <param name="x">Prototype.</param>
        /// <remarks>
        /// Copy constructor.
        /// </remarks>
        public SmuIPulseListSweepIntrinsic(SmuIListSweepIntrinsic x) : base(x) {
            // Each value is copied through its setter so that it is checked against pulsed limits;
            // a value the pulsed mode rejects falls back to its default instead of failing the
            // conversion.
            try {
                SetRanging(x.RangingValue);
            } catch {
                cs.Ranging = Default.Ranging;
            }
            // A plain list sweep has no pulse base, so it always starts at zero.
            cs.PulseBase = 0;
            try {
                SetSources(x.Sources);
            } catch {
                cs.Sources = new double[Default.Sources.Length];
                for (var fi = 0; fi < cs.Sources.Length; fi++) {
                    cs.Sources[fi] = 0;
                }
            }
            try {
                SetCompliance(x.Compliance);
            } catch {
                cs.Compliance = 1;
            }
            try {
                // SetPowerCompliance does nothing, so this copy never takes the prototype's value
                // and power compliance stays at its zeroed field value.
                SetPowerCompliance(x.PowerCompliance);
            } catch {
                cs.PowerCompliance = 0;
            }
        }

        /// <summary>
        /// SMU-I List Sweep Intrinsic for SMU-I Pulsed Pulse Output.
        /// </summary>
        /// <param name="x">Prototype.</param>
        /// <remarks>
        /// Copy constructor.
        /// </remarks>
        protected SmuIPulseListSweepIntrinsic(SmuIPulseListSweepIntrinsic x) : base(x) {
            // The struct is copied by value, but the Sources array reference is shared with the
            // prototype; setters replace the array rather than writing into it.
            this.cs = x.cs;
        }

        /// <summary>
        /// PulsedTraits that the bound Smu has.
        /// </summary>
        [XmlIgnore()]
        public override SmuTraits Traits {
            get {
                // Wrapped in pulsed traits so that every range and limit lookup in this class uses
                // pulsed-mode values.
                return new PulsedSmuTraits(base.Traits);
            }
        }

        /// <summary>
        /// Pulse base.
        /// </summary>
        [XmlIgnore()]
        public IQualifiedDouble PulseBase {
            get {
                return GetPulseBase();
            }
            set {
                SetPulseBase(value);
            }
        }

        /// <summary>
        /// Pulse base as a number, the form XmlSerializer keeps.
        /// </summary>
        public double PulseBaseIO {
            get {
                return cs.PulseBase;
            }
            set {
                cs.PulseBase = value;
            }
        }

        /// <summary>
        /// Clone and return a copy of this object.
        /// </summary>
        /// <returns>Copied object.</returns>
        public override System.Object Clone() {
            return new SmuIPulseListSweepIntrinsic(this);
        }

        /// <summary>
        /// Create lead bias.
        /// </summary>
        /// <returns>Lead bias.</returns>
        /// <remarks>
        /// Lead bias has the same states as this sweep.
        /// </remarks>
        public override SmuIBiasIntrinsic CreateLeadBias() {
            // The lead bias is a pulse bias that starts at this sweep's pulse base and uses the
            // same voltage compliance.
            var ret = new SmuIPulseBiasIntrinsic(this.Smu);

            // implanted
            ret.Source = GetPulseBase();
            ret.Compliance = GetCompliance();

            // .Ranging is set automatically
            // .VOffset is QV offset and not used for this sweep

            return ret;
        }

        /// <summary>
        /// Inspect if the values for this sweep are proper or not.
        /// </summary>
        /// <exception cref="ISmuValueOutOfRangeException">
        /// Thrown if any value is out of possible range for SMU-I Pulsed Pulse Output under current conditions.
        /// </exception>
        /// <exception cref="SmuIPulseBaseNotInConsistentWithPulsePeakException">
        /// Thrown if pulse base is not in consistent with pulse peaks.
        /// </exception>
        /// <exception cref="SmuVCmpOutOfPowerRangeException">
        /// Thrown if the protection or power compliance is out of possible range for SMU-I under current conditions.
        /// </exception>
        /// <exception cref="SmuIPulsePeakVCmpOutOfPowerRangeException">
        /// Thrown if the protection or power compliance is out of possible range for SMU-I Pulsed Pulse Output under current conditions.
        /// </exception>
        /// <remarks>
        /// Since the measure value pertains to SMU-I Pulsed Pulse Output the exception is SmuIPulseBaseNotInConsistentWithPulsePeakException and not SmuVMeasNotInConsistentWithForceException.
        /// </remarks>
        /// <remarks>
        /// Note: Although this sweep uses IM parameter instead of IA and DV instead of DIT and thus exceptions pertaining to IA and DIT are thrown, this method still throws the SmuIxxx exception types.
        /// </remarks>
        public override SmuIListSweepIntrinsic Inspect() {
            // Each check stores the value into the work area before verifying it, so a value that
            // fails is still kept in cs after the exception.
            VerifyPulseBase(cs.PulseBase = GetPulseBase().Value);
            // SecureSources returns a copy, so cs.Sources gets a fresh array that no caller holds.
            VerifyPulsePeaks(cs.Sources = SecureSources());
            VerifyPulseCompliance(cs.Compliance = GetCompliance().Value);

            // The checks between values run only after each value has passed its own range check
            // above.
            AssertBetweenIPulsePeakAndIPulseBaseConsistency();
            AssertPowerInRangeForPulseBase();
            AssertPowerInRangeForPulsePeak();

            return this;
        }
        /// <summary>
        /// Represent this intrinsic as command lines in string format in an array.
        /// </summary>
        /// <returns>Command strings.</returns>
        /// <exception cref="System.ArgumentException">
        ///Thrown if this method is invoked though any list sweep measurement is set.
        ///</exception>
        public override ICommand[][] ToCommands() {
            // The immediate current is the first list entry, rounded to the resolution of the
            // pulsed range that fits both it and the pulse base.
            double i0 = AdjustSource(SmuIListSweepIntrinsic.GetValue(SecureSources(), 0));

            var sftpn      = new SourFuncTrigContOn();
            var ohn0       = new OutpHcapOff();
            var sfmodecurr = new SourFuncModeCurr();
            var sfshappuls = new SourFuncShapPuls();;
            var scranva    = new SourCurrRangAuto();
            var scralmin   = new SourCurrRangAutoLlimMin();
            // The rule in the comment below is not checked here; it depends on the range checks
            // done earlier.
            var scivalued  = new SourCurrImm() {      // where, "i0 <= -51e-3 or 51e-3 <= i0" is not allowed.
                Source = i0
            };
            var scmodelist = new SourCurrModeList();
            var cli        = new SourListCurr() {
                Sources = cs.Sources
            };
            var srng       = new SourSweRang() {
                Mode = SweepRangingModes.Fixed          // ignored
            };
            var pvals      = new SensVoltProt() {
                Protection = cs.Compliance
            };
            // Every command is sent to the bound SMU's channel.
            sftpn.Channel = ohn0.Channel = sfmodecurr.Channel = sfshappuls.Channel = scranva.Channel =
            scralmin.Channel = scivalued.Channel = scmodelist.Channel = cli.Channel = srng.Channel =
            pvals.Channel = Smu.Channel;
            // There are four frame slots and only this SMU's frame is filled; the other slots stay
            // null.
            var ret = new ICommand[4][];
            // The commands are sent in array order, so the output mode and the function mode come
            // after the pulse shape, range, list and protection commands.
            ret[Smu.Channel.FrameIndex] = new ICommand[] {
                sftpn, sfshappuls, scranva, scralmin,
                scivalued, scmodelist, cli, srng, pvals,
                ohn0, sfmodecurr
            };
            return ret;
        }
        
        /// <summary>
        /// Represent this as command lines for the sequence of the indexed output.
        /// </summary>
        /// <param name="outputIndex">Output sequence index.</param>
        /// <returns>Command strings.</returns>
        /// <exception cref="System.NotSupportedException">
        ///Thrown if this method is invoked.
        ///</exception>
        public override ICommand[][] ToCommands(int outputIndex) {
            // Unordered indexed output is not supported for this sweep; use the overload that
            // takes an order.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Represent this as command lines for the sequence of the ordered output.
        /// </summary>
        /// <param name="outputIndex">Output sequence index.</param>
        /// <param name="outputOrder">Output sequence order.</param>
        /// <returns>Command strings.</returns>
        public override ICommand[][] ToCommands(int outputIndex, int outputOrder) {
            // Only the entry at outputIndex is used; outputOrder does not change the commands.
            double i = AdjustSource(SmuIListSweepIntrinsic.GetValue(SecureSources(), outputIndex));

            var sftpn      = new SourFuncTrigContOn();
            var ohn0       = new OutpHcapOff();
            var sfmodecurr = new SourFuncModeCurr();
            var sfshappuls = new SourFuncShapPuls();
            var scranva    = new SourCurrRangAuto();
            var scralmin   = new SourCurrRangAutoLlimMin();
            var scivalued  = new SourCurrImm() {      // where, "i0 <= -51e-3 or 51e-3 <= i0" is not allowed.
                Source = i
            };
            var scstasta   = new SourCurrStar() {     // ignored
                Start = i
            };
            var scstosto   = new SourCurrStop() {     // ignored
                Stop = i
            };
            // A single-point sweep of the chosen value, with start and stop both set to i.
            var scpoipoin  = new SourCurrPoin() {     // ignored
                Points = 1
            };
            var scmodelist = new SourCurrModeList();
            var swespac    = new SourSweSpac() {          // ignored
                Mode = SweepMode.LinearSingle
            };
            var swesta     = new SourSweSta() {           // ignored
                Mode = SweepMode.LinearSingle
            };
            var srng       = new SourSweRang() {
                Mode = SweepRangingModes.Fixed          // ignored
            };
            var pvals      = new SensVoltProt() {
                Protection = cs.Compliance
            };
            sftpn.Channel = ohn0.Channel = sfmodecurr.Channel = sfshappuls.Channel = scranva.Channel =
            scralmin.Channel = scivalued.Channel = scstasta.Channel = scstosto.Channel = scpoipoin.Channel = scmodelist.Channel =
            swespac.Channel = swesta.Channel = srng.Channel = pvals.Channel = Smu.Channel;
            // The layout is the same as in ToCommands(): one frame slot per channel frame index.
            var ret = new ICommand[4][];
            ret[Smu.Channel.FrameIndex] = new ICommand[] {
                sftpn, sfshappuls, scranva, scralmin,
                scivalued, scstasta, scstosto, scpoipoin, scmodelist,
                swespac, swesta, srng, pvals,
                ohn0, sfmodecurr
            };
            return ret;
        }

        /// <summary>
        /// Get auto-ranging setting.
        /// </summary>
        /// <returns>Source/sense ranging setting.</returns>
        protected override SmuIsRanging GetRanging() {
            return cs.Ranging;
        }

        /// <summary>
        /// Set auto-ranging setting.
        /// </summary>
        /// <param name="value">Source/sense ranging setting.</param>
        protected override void SetRanging(SmuIsRanging value) {
            // A null ranging is stored as auto ranging, so GetRanging never returns null.
            cs.Ranging = value == null ? SmuIsRanging.IsAuto : value;
        }

        /// <summary>
        /// Get the list of auto-ranging settings that are available for this Smu.
        /// </summary>
        /// <returns>List of source/sense ranging settings.</returns>
        protected override SmuIsRangingSet GetRangings() {
            return Traits.IsRangings;
        }

        /// <summary>
        /// Get current source values.
        /// </summary>
        /// <returns>Ranged source value.</returns>
        /// <remarks>
        /// This method returns x of depth-1 qualifiedDouble[x]. x is not qualified though read, due to technical problems.
        /// </remarks>
        protected override Agilent.B1500.DataModels.QualifiedDoubleTable GetSources() {
            return CreateTable();
        }

        /// <summary>
        /// Set current source values.
        /// </summary>
        /// <param name="value">Ranged source value.</param>
        protected override void SetSources(Agilent.B1500.DataModels.QualifiedDoubleTable value) {
            if (value == null) {
                // A null value resets every peak to zero, and those zeros still go through the
                // peak check.
                cs.Sources = VerifyPulsePeaks(SmuIListSweepIntrinsic.Clone(SecureDefaultSources()));
                return;
            }
            // The table must hold between 1 and 10001 rows; only row 0 is used as the pulse peak
            // list.
            if (value.Depth < 1 || 10001 < value.Depth) {
                throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, 1, 10001);
            }
            cs.Sources = VerifyPulsePeaks(SmuIListSweepIntrinsic.Clone(value[0]));
        }

        /// <summary>
        /// Get voltage compliance.
        /// </summary>
        /// <returns>Voltage compliance with SI prefix.</returns>
        /// <remarks>
        /// The exact resolution was already defined in Traits, and thus no one need to choose resolution when setting.
        /// </remarks>
        protected override IQualifiedDouble GetCompliance() {
            return Traits.CreateAutoRangingVsValue(cs.Compliance);
        }

        /// <summary>
        /// Set voltage compliance.
        /// </summary>
        /// <param name="value">Voltage compliance with SI prefix.</param>
        protected override void SetCompliance(IQualifiedDouble value) {
            // A null compliance means 1, and that value is still checked against the pulsed limit.
            cs.Compliance = VerifyPulseCompliance(value == null ? 1 : value.Value);
        }

        /// <summary>
        /// Get current compliance limit.
        /// </summary>
        /// <returns>Current compliance limit.</returns>
        /// <remarks>
        /// Although Traits that Smu-I has contains current limit, this method uses maximum value that the bound SMU has.
        /// </remarks>
        protected override double GetComplianceLimit() {
            // The limit is taken at zero current, so it is the widest pulse-peak voltage the
            // traits allow.
            return Traits.GetMaxVPulsePeakForICompliance(0);    // when not (Ranging == null or Ranging.IsAuto)
        }

        /// <summary>
        /// Get power compliance.
        /// </summary>
        /// <returns>Power compliance resource qualified double.</returns>
        protected override IQualifiedDouble GetPowerCompliance() {
            // Because the setter does nothing, this reports whatever power compliance the
            // constructor left in cs.
            return SetupIntrinsic.CreatePwrCmp(Smu, cs.PowerCompliance);
        }

        /// <summary>
        /// Set power compliance.
        /// </summary>
        /// <param name="value">Power compliance resource qualified double.</param>
        protected override void SetPowerCompliance(IQualifiedDouble value) {
        }

        /// <summary>
        /// Get list depth.
        /// </summary>
        /// <returns>List depth</returns>
        /// <remarks>
        /// Depth is always singular.
        /// </remarks>
        protected override int GetCount() {
            return cs.Sources.Length;
        }

        /// <summary>
        /// Get range value.
        /// </summary>
        /// <returns>Sweep range value.</returns>
        /// <remarks>
        /// The SMU sweeps with this typed value.
        /// </remarks>
        protected override SmuIsRanging GetRangingValue() {
            return cs.Ranging;
        }

        /// <summary>
        /// Get source values.
        /// </summary>
        /// <returns>Source values.</returns>
        /// <remarks>
        /// The SMU sweeps with these typed values.
        /// </remarks>
        protected override double[] GetSourcesValue() {
            return cs.Sources;
        }

        /// <summary>
        /// Get compliance value.
        /// </summary>
        /// <returns>Compliance value.</returns>
        protected override double GetComplianceValue() {
            return cs.Compliance;
        }

        /// <summary>
        /// Get power compliance value.
        /// </summary>
        /// <returns>Power compliance value.</returns>
        protected override double GetPowerComplianceValue() {
            return cs.PowerCompliance;
        }

        /// <summary>
        /// Create source table.
        /// </summary>
        /// <returns>Ranged tabled.</returns>
        /// <remarks>
        /// This method returns x of depth-1 qualifiedDouble[x]. x is not qualified though read, due to technical problems.
        /// </remarks>
        private Agilent.B1500.DataModels.QualifiedDoubleTable CreateTable() {
            return new Agilent.B1500.DataModels.QualifiedDoubleTable(SmuIListSweepIntrinsic.Clone(SecureSources()), GetSourceQualifier());
        }

        /// <summary>
        /// Get maxVs for sourcemeasurevalues[].
        /// </summary>
        /// <returns>max voltage.</returns>
        /// <remarks>
        /// For constant current source, maximum Vs will be determined from value itself rather than COMPLIANCE voltage.
        /// </remarks>
        private double GetMaxVsForSources() {
            double[] sourceMeasureValues = SecureSources();
            // The result is the smallest per-value maximum. For example, if the per-value maxima
            // are 20 and 10, the result is 10. An empty source list throws here.
            double ret = Traits.GetMaxVsFor(sourceMeasureValues[0]);
            for (var fi = 1; fi < sourceMeasureValues.Length; fi++) {
                ret = System.Math.Min(ret, Traits.GetMaxVsFor(sourceMeasureValues[fi]));
            }
            return ret;
        }

        /// <summary>
        /// Get source current range information by SourceMeasureValues[i] in pulsed mode.
        /// </summary>
        /// <returns>I range.</returns>
        /// <remarks>
        /// Internally use only.
        /// </remarks>

        private SmuIsRange GetSourceRange() {
            try {
                // The range has to cover both the largest peak and the size of the pulse base,
                // because one range serves both levels.
                return Traits.GetPulsedIsRange(
                    cs.Ranging,
                    System.Math.Max(SmuIListSweepIntrinsic.GetPeak(SecureSources()), System.Math.Abs(cs.PulseBase))
                );
            } catch {
                // If the selected ranging cannot hold that current, auto ranging at the
                // zero-current maximum is used instead, so the resolution lookup never throws.
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// Get source current range information by SourceMeasureValues[i] in pulsed mode.
        /// </summary>
        /// <param name="value">current source value.</param>
        /// <returns>I range.</returns>
        /// <remarks>
        /// Internally use only.
        /// </remarks>
        private SmuIsRange GetSourceRange(double value) {
            try {
                // Same rule as GetSourceRange(), but for a single value together with the base.
                return Traits.GetPulsedIsRange(
                    cs.Ranging,
                    System.Math.Max(System.Math.Abs(value), System.Math.Abs(cs.PulseBase))
                );
            } catch {
                return Traits.GetPulsedIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
            }
        }

        /// <summary>
        /// Get source current qualifier by SmuIsRange.DetauledRange[i] in pulsed mode.
        /// </summary>
        /// <returns>I qualifier.</returns>
        private IQualifiedDouble GetSourceQualifier() {
            // A fixed ranging rounds to that range's resolution; auto ranging uses the
            // auto-ranging qualifier.
            if (!(cs.Ranging is SmuIsAutoRanging)) {
                return SetupIntrinsic.CreateQualifiedDouble(0, GetSourceRange().Resolution);
            } else {
                return Traits.CreateAutoRangingPulsedIsValue(0);
            }
        }

        /// <summary>
        /// Get pulse base value.
        /// </summary>
        /// <returns>Pulse base value.</returns>
        private IQualifiedDouble GetPulseBase() {
            // The base is rounded to the resolution of the range chosen for the peaks and the base
            // together.
            return SetupIntrinsic.CreateQualifiedDouble(cs.PulseBase, GetSourceRange().Resolution);
        }

        /// <summary>
        /// Set pulse base value.
        /// </summary>
        /// <param name="value">Pulse base value.</param>
        private void SetPulseBase(IQualifiedDouble value) {
            cs.PulseBase = VerifyPulseBase(value == null ? 0 : value.Value);
        }

        /// <summary>
        /// Adjust source with accurate range value.
        /// </summary>
        /// <param name="target">Target source value.</param>
        /// <returns>Adjusted source value.</returns>
        private double AdjustSource(double target) {
            // For example, with a range resolution of 1e-9, 1.23456e-6 is rounded to that step.
            return SetupIntrinsic.CreateQualifiedDouble(target, GetSourceRange(target).Resolution).Value;
        }

        /// <summary>
        /// Verify peak values.
        /// </summary>
        /// <param name="values">Pulse peak values.</param>
        /// <returns>passed value.</returns>
        private double[] VerifyPulsePeaks(double[] values) {
            for (var fi = 0; fi < values.Length; fi++) {
                VerifyPulsePeak(values[fi]);
            }
            return values;
        }

        /// <summary>
        /// Verify pulse base.
        /// </summary>
        /// <param name="value">Pulse base value.</param>
        /// <returns>Passed value.</returns>
        private double VerifyPulseBase(double value) {
            // The limit is taken with compliance 0 to get the absolute upper bound for the base;
            // how it depends on the actual compliance is checked in
            // AssertPowerInRangeForPulseBase.
            var limit = Traits.GetMaxIPulseBaseForVCompliance(0);
            // The 1.0000001 factor lets values that sit on the limit, give or take rounding error,
            // pass the check.
            if (1.0000001 * limit < System.Math.Abs(value)) {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuISrcOutOfRangeException(Traits.Qualifier.Name, limit);
            }
            return value;
        }

        /// <summary>
        /// Verify pulse peak.
        /// </summary>
        /// <param name="value">Pulse peak value.</param>
        /// <returns>Passed value.</returns>
        private double VerifyPulsePeak(double value) {
            // The limit is the zero-compliance upper bound, and the check is symmetric in sign.
            var limit = Traits.GetMaxIPulsePeakForVCompliance(0);
            if (1.0000001 * limit < System.Math.Abs(value)) {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuIPulsePeakOutOfRangeException(Traits.Qualifier.Name, -limit, limit);
            }
            return value;
        }

        /// <summary>
        /// Verify pulse compliance.
        /// </summary>
        /// <param name="value">Pulse compliance value.</param>
        /// <returns>Passed value.</returns>
        private double VerifyPulseCompliance(double value) {
            // The largest compliance is the one allowed at zero peak current; the check against
            // the actual peaks comes in AssertPowerInRangeForPulsePeak.
            double limit = Traits.GetMaxVComplianceForIPulsePeak(0);
            if (1.0000001 * limit < System.Math.Abs(value)) {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuIPulsePeakVCmpOutOfRangeException(Traits.Qualifier.Name, -limit, limit);
            }
            return value;
        }

        /// <summary>
        /// Secure default values.
        /// </summary>
        /// <returns>Default values.</returns>
        private double[] SecureDefaultSources() {
            var ret = new double[Default.Sources.Length];
            for (var fi = 0; fi < ret.Length; fi++) {
                ret[fi] = 0;
            }
            return ret;
        }

        /// <summary>
        /// Secure current source values.
        /// </summary>
        /// <returns>current source values.</returns>
        private double[] SecureSources() {
            // This returns a copy, so callers can change the result without touching cs.Sources.
            var ret = new double[cs.Sources.Length];
            for (var fi = 0; fi < ret.Length; fi++) {
                ret[fi] = cs.Sources[fi];
            }
            return ret;
        }

        /// <summary>
        /// Assert FI polarity consistency.
        /// </summary>
        private void AssertIPulsePolarityConsistency() {
        }

        /// <summary>
        /// Assert pulse base and peak consistency.
        /// </summary>
        private void AssertBetweenIPulsePeakAndIPulseBaseConsistency() {
        }

        /// <summary>
        /// Assert power is in range in the case of stepping bias output.
        /// </summary>
        /// <exception cref="Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuVCmpOutOfPowerRangeException">
        /// Thrown if compliance is out of possible range for SMU-I Pulsed Pulse Output under current conditions.
        /// </exception>
        /// <remarks>
        /// Source value is pulse base and limit value is Vcompliance, and thus called out-of-power-range.
        /// This method verifies at only one point among from the starting point to the ending point though the compliance setting applies in common to the entire sweeps.
        /// In addition, Comliance is aimed at.
        /// </remarks>
        private void AssertPowerInRangeForPulseBase() {
            // A positive power compliance skips the check; with the setter doing nothing, power
            // compliance stays zero and this check runs.
            if (0 < cs.PowerCompliance) {
                return;                         // no power range chacking
            }
            double ibLimit = Traits.GetMaxIPulseBaseForVCompliance(cs.Compliance);
            // ibRange takes into account all pulse synchronized sources.
            // if ibRange was determined by another pulse synchronized source, then it would throw SmuISrcOutOfRangeException.
            if (1.0000001 * ibLimit < System.Math.Abs(cs.PulseBase)) {
                // The exception reports the largest compliance the current base would allow, not
                // the base limit.
                double vcLimit = Traits.GetMaxVComplianceForIPulseBase(cs.PulseBase);
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, vcLimit);
            }
        }

        /// <summary>
        /// Assert power is in range in the case of stepping bias output.
        /// </summary>
        /// <exception cref="Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuIPulsePeakVCmpOutOfPowerRangeException">
        /// Thrown if compliance is out of possible range for SMU-I Pulsed Pulse Output under SMU-V Staircase mode under current conditions.
        /// </exception>
        /// <remarks>
        /// Source value is pulse peak and limit value is Vcompliance, and thus called out-of-power-range.
        /// This method verifies at only one point among from the starting point to the ending point though the compliance setting applies in common to the entire sweeps.
        /// In addition, Pulse peak is aimed at.
        /// </remarks>
        private void AssertPowerInRangeForPulsePeak() {
            if (0 < cs.PowerCompliance) {
                return;                         // no power range checking.
            }
            // ifRange can be determined exclusively each value within a list.
            // For example, in this sample, the following exception is thrown when the measured value reaches *.5[uA]
            //     if 0 < limit and ranging was set 2nA and compliance was set 20[V].
            double limit = Traits.GetMaxVComplianceForIPulsePeak(cs.Sources[0]);
            for (var fi = 1; fi < cs.Sources.Length; fi++) {
                limit = System.Math.Min(limit, Traits.GetMaxVComplianceForIPulsePeak(cs.Sources[fi]));
            }
            if (1.0000001 * limit < System.Math.Abs(cs.Compliance)) {
                throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SmuIPulsePeakVCmpOutOfPowerRangeException(Traits.Qualifier.Name, -limit, limit);
            }
        }
    }
}
