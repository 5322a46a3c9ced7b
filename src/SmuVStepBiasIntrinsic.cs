namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using Xml = System.Xml.Serialization;
    using DataModels = Agilent.B1500.DataModels;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    /// <summary>
    /// Represents the intrinsic for an TelbeTo SMU voltage source.
    /// </summary>
    [Xml::XmlRoot("SmuVStepBiasIntrinsicVoltageSource", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public struct SmuVStepBiasIntrinsicVoltageSource
    {
        /// <summary>
        /// Gets or sets the voltage ranging setting.
        /// </summary>
        [Xml::XmlIgnore]
        public Intrinsics::SmuVsRanging Ranging { get; set; }

        /// <summary>
        /// Gets or sets the voltage value.
        /// </summary>
        public double Source { get; set; }

        /// <summary>
        /// Gets or sets the current compliance.
        /// </summary>
        public double Compliance { get; set; }
    }

    /// <summary>
    /// Represents the intrinsic for an TelbeTo SMU FIMV Step Bias.
    /// </summary>
    public class SmuVStepBiasIntrinsic : SmuVBiasIntrinsic
    {
        /// <summary>
        /// vs is a struct, so assigning it copies Source, Compliance and the Ranging reference.
        /// </summary>
        private SmuVStepBiasIntrinsicVoltageSource vs;

        /// <summary>
        /// AUTO ranging
        /// Starting bias, 0.0 V
        /// Compliance, 0.1 A
        /// </summary>
        public SmuVStepBiasIntrinsic()
            : this((Smu)new VirtualSmu())
        { }

        /// <summary>
        /// Initializes a new instance of the SmuVStepBiasIntrinsic class.
        /// AUTO ranging
        /// Starting bias, 0.0 V
        /// Compliance, 0.1 A
        /// </summary>
        /// <param name="smu">A Smu object.</param>
        public SmuVStepBiasIntrinsic(Smu smu) : base(smu)
        {
            this.vs.Ranging = SmuVStepBiasIntrinsic.Default.Ranging;
            this.vs.Source = SmuVStepBiasIntrinsic.Default.Source;
            this.vs.Compliance = SmuVStepBiasIntrinsic.Default.Compliance;
        }

        /// <summary>
        /// Converts a SmuVBiasIntrinsic to a SmuVStepBiasIntrinsic.
        /// </summary>
        /// <param name="x">A SmuVBiasIntrinsic object to convert.</param>
        public SmuVStepBiasIntrinsic(SmuVBiasIntrinsic x) : base(x)
        {
            // Each setting is converted on its own. One the unit rejects falls back to its default
            // instead of failing the whole conversion. Ranging is set first because the source
            // range depends on it.
            try { this.SetRanging(x.Ranging); }
            catch { this.vs.Ranging = SmuVStepBiasIntrinsic.Default.Ranging; }

            try { this.SetSource(x.Source); }
            catch { this.vs.Source = SmuVStepBiasIntrinsic.Default.Source; }

            try { this.SetCompliance(x.Compliance); }
            catch { this.vs.Compliance = SmuVStepBiasIntrinsic.Default.Compliance; }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="x">An SmuVStepBiasIntrinsic object to copy.</param>
        protected SmuVStepBiasIntrinsic(SmuVStepBiasIntrinsic x) : base(x)
        {
            this.vs = x.vs;
        }

        /// <summary>
        /// Initializes a new instance of the SmuVStepBiasIntrinsic class.
        /// </summary>
        /// <param name="vs">An SmuVStepBiasIntrinsicVoltageSource object.</param>
        public SmuVStepBiasIntrinsic(SmuVStepBiasIntrinsicVoltageSource vs)
            : this((Smu)new VirtualSmu())
        {
            // Ranging is XmlIgnore, so a deserialized value arrives with null ranging and gets
            // AUTO here. Source and compliance are stored unchecked until Inspect runs.
            if (vs.Ranging == null) {
                vs.Ranging = SmuVStepBiasIntrinsic.Default.Ranging;
            }

            this.vs = vs;
        }

        /// <summary>
        /// Gets the voltage source settings.
        /// </summary>
        public SmuVStepBiasIntrinsicVoltageSource Intrinsic
        {
            // Returns a copy; changing its fields does not change this instance.
            get { return this.vs; }
        }

        /// <summary>
        /// Copies the SmuVStepBiasIntrinsic instance.
        /// </summary>
        /// <returns>An SmuVStepBiasIntrinsic copy.</returns>
        public override object Clone()
        {
            return new SmuVStepBiasIntrinsic(this);
        }

        /// <summary>
        /// Confirms that the intrinsic information is valid.
        /// </summary>
        /// <returns>This instance.</returns>
        public override SmuVBiasIntrinsic Inspect()
        {
            // The source is first replaced by its value qualified at the current range resolution,
            // then checked. Compliance is handled the same way, and power is checked only once
            // both are stored.
            this.VerifySource(this.vs.Source = this.GetSource().Value);
            this.VerifyCompliance(this.vs.Compliance = this.GetCompliance().Value);
            this.AssertPowerInRange(this.vs.Source, this.vs.Compliance);

            return this;
        }

        /// <summary>
        /// Creates a lead bias.
        /// </summary>
        /// <returns>A lead bias.</returns>
        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            // The lead bias carries the same settings as this step bias.
            return new SmuVStepBiasIntrinsic(this);
        }

        /// <summary>
        /// Gets a set of commands.
        /// </summary>
        /// <returns>A set of commands.</returns>
        public override Intrinsics::ICommand[][] ToCommands()
        {
            Intrinsics::SourFuncTrigContOn func_trig_cont_on = new Intrinsics::SourFuncTrigContOn();
            Intrinsics::SourFuncModeVolt src_volt_mode = new Intrinsics::SourFuncModeVolt();
            Intrinsics::SourVoltRangAuto rang_auto = new Intrinsics::SourVoltRangAuto();
            Intrinsics::SourVoltRangAutoLlimMin rang_auto_llim = new Intrinsics::SourVoltRangAutoLlimMin();
            Intrinsics::SourVoltImm volt_imm = new Intrinsics::SourVoltImm() { Source = this.vs.Source };
            Intrinsics::SourVoltTrig volt_trig = new Intrinsics::SourVoltTrig() { Source = this.vs.Source };
            Intrinsics::SourVoltModeFix volt_mode_fix = new Intrinsics::SourVoltModeFix();
            Intrinsics::SensCurrProt curr_prot = new Intrinsics::SensCurrProt() { Protection = this.vs.Compliance };

            // Every command addresses this unit's channel.
            func_trig_cont_on.Channel
                = src_volt_mode.Channel
                = rang_auto.Channel
                = rang_auto_llim.Channel
                = volt_imm.Channel
                = volt_trig.Channel
                = volt_mode_fix.Channel
                = curr_prot.Channel
                = this.Smu.Channel;

            // There is one slot per frame, and only this unit's frame is filled; the rest stay
            // null for the caller to skip. FrameIndex outside 0..3 throws
            // IndexOutOfRangeException. The commands are written in the listed order.
            Intrinsics::ICommand[][] commands = new Intrinsics::ICommand[4][];
            commands[this.Smu.Channel.FrameIndex] = new Intrinsics::ICommand[] {
                func_trig_cont_on, rang_auto, rang_auto_llim, volt_imm, volt_trig, volt_mode_fix, curr_prot, src_volt_mode,
            };

            return commands;
        }

        /// <summary>
        /// Retrieves the voltage ranging.
        /// </summary>
        /// <returns>The voltage ranging.</returns>
        protected override Intrinsics::SmuVsRanging GetRanging()
        {
            return this.vs.Ranging;
        }

        /// <summary>
        /// Configures the voltage ranging.
        /// </summary>
        /// <param name="value">The voltage ranging.</param>
        protected override void SetRanging(Intrinsics::SmuVsRanging value)
        {
            this.vs.Ranging = value;
        }

        /// <summary>
        /// Gets the supported voltage ranging values.
        /// </summary>
        /// <returns>Supported voltage ranging values.</returns>
        protected override Intrinsics::SmuVsRangingSet GetRangings()
        {
            return this.Smu.Traits.VsRangings;
        }

        /// <summary>
        /// Retrieves the voltage value.
        /// </summary>
        /// <returns>The voltage value.</returns>
        protected override DataModels::IQualifiedDouble GetSource()
        {
            // The source is qualified at the resolution of the range picked from the current
            // ranging and value.
            return SetupIntrinsic.CreateQualifiedDouble(this.vs.Source, this.GetSourceRange().Resolution);
        }

        /// <summary>
        /// Configures the voltage value.
        /// </summary>
        /// <param name="value">The voltage value.</param>
        protected override void SetSource(DataModels::IQualifiedDouble value)
        {
            // Null means the default of 0.0 V.
            this.vs.Source = this.VerifySource((value != null) ? value.Value : SmuVStepBiasIntrinsic.Default.Source);
        }

        /// <summary>
        /// Retrieves the current compliance.
        /// </summary>
        /// <returns>The current compliance.</returns>
        protected override DataModels::IQualifiedDouble GetCompliance()
        {
            // Compliance is qualified as an auto-ranging current value.
            return this.Smu.Traits.CreateAutoRangingIsValue(this.vs.Compliance);
        }

        /// <summary>
        /// Configures the current compliance.
        /// </summary>
        /// <param name="value">The current compliance value.</param>
        protected override void SetCompliance(DataModels::IQualifiedDouble value)
        {
            // Null means the default of 0.1 A.
            this.vs.Compliance = this.VerifyCompliance((value != null) ? value.Value : SmuVStepBiasIntrinsic.Default.Compliance);
        }

        protected override double GetComplianceLimit()
        {
            // The limit is taken for 0.0 and so does not depend on the source setting.
            return this.Smu.Traits.GetMaxIsFor(0.0);
        }

        private Intrinsics::SmuVsRange GetSourceRange()
        {
            try {
                // If the ranging cannot give a range for the source, the auto range for the
                // maximum voltage at 0.0 is used, so GetSource still returns a value.
                return this.Smu.Traits.GetVsRange(this.GetRanging(), this.vs.Source);
            } catch {
                return this.Smu.Traits.GetVsRange(Intrinsics::SmuVsRanging.VsAuto, this.Smu.Traits.GetMaxVsFor(0.0));
            }
        }

        /// <summary>
        /// These are the values the constructors and the null-tolerant setters fall back to.
        /// </summary>
        public struct Default
        {
            /// <summary>
            /// The default value True.
            /// </summary>
            public const bool AutoRanging = true;

            /// <summary>
            /// The default value 0.2.
            /// </summary>
            public const double AutoRangeLowerLimit = 0.2;

            /// <summary>
            /// The default value 0.0.
            /// </summary>
            public const double Source = 0.0;

            /// <summary>
            /// The default value 0.1.
            /// </summary>
            public const double Compliance = 0.1;

            /// <summary>
            /// The default value Intrinsics.SmuVsRanging.VsAuto.
            /// </summary>
            public static readonly Intrinsics::SmuVsRanging Ranging = Intrinsics::SmuVsRanging.VsAuto;
        }
    }
}
