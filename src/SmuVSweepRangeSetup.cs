using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Represents setup of a SMU voltage component for a channel.
    /// </summary>
    ///
    public class SmuVSweepRangeSetup : SmuSweepRangeSetup, ISmuVSweepRangeSetup
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        public SmuVSweepRangeSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="context">Context object for the entire setup.</param>
        /// <param name="smuDscr">The SMU descriptor to represents the SMU of the channel.</param>
        ///
        public SmuVSweepRangeSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            // A null descriptor is rejected before any SMU is resolved from it.
            Throw.ForNull(smuDscr);
            this.smuDscr = smuDscr;
            intrinsic = new SmuVSweepRangeIntrinsic();
            // The intrinsic starts with its defaults and is then bound to the SMU resolved from
            // the descriptor.
            intrinsic.Smu = SecureSmu(this.smuDscr);
            // A new setup has no associated bias; one must be attached again through Associate.
            bias = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="x">The object to be copied.</param>
        ///
        public SmuVSweepRangeSetup(SmuVSweepRangeSetup x)
            : base(x)
        {
            // The copy gets its own descriptor and intrinsic, and drops the bias link so it never
            // drives the source setup's bias.
            smuDscr = x.smuDscr.Clone();
            intrinsic = (ISmuVSweepRangeIntrinsic)x.intrinsic.Clone();
            bias = null;
        }

        /// <summary>
        /// Get a copy of the intrinsic object of the setup.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlElement(typeof(SmuVSweepRangeIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuVPulseSweepRangeIntrinsic))]
        public SmuSweepRangeIntrinsic IntrinsicIO
        {
            get
            {
                // A copy is returned, so changes made by the caller do not reach this setup until
                // assigned back.
                return (SmuSweepRangeIntrinsic)intrinsic.Clone();
            }
            set
            {
                // A null value is rejected; the stored object is a clone, so the caller keeps no
                // handle to it.
                intrinsic = (ISmuVSweepRangeIntrinsic)Verify.NotNull(value).Clone();
            }
        }

        /// <summary>
        /// Set true if the SMU is controlled in the multichannel-pulse mode.
        /// </summary>
        ///
        public override bool MultiChannelPulsed
        {
            get
            {
                // The pulsed state is not stored separately; it is read from the type of the
                // current intrinsic.
                return intrinsic is SmuVPulseSweepRangeIntrinsic;
            }
            set
            {
                SetMultiChannelPulsed(value);
            }
        }

        /// <summary>
        /// Get the measured data name of the SMU.
        /// </summary>
        ///
        public override string DatumName
        {
            get
            {
                return SmuDscr.VName;
            }
        }

        /// <summary>
        /// Get the sweep start value/ranging.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble Start
        {
            get
            {
                return GetStart();
            }
            set
            {
                SetStart(value);
            }
        }

        /// <summary>
        /// Get available start values/rangings.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] Starts
        {
            get
            {
                return intrinsic.Traits.GetTypicalVSources();
            }
        }

        /// <summary>
        /// Get the sweep stop value/ranging.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble Stop
        {
            get
            {
                return GetStop();
            }
            set
            {
                SetStop(value);
            }
        }

        /// <summary>
        /// Get available stop values/rangings.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] Stops
        {
            get
            {
                return intrinsic.Traits.GetTypicalVSources();
            }
        }

        /// <summary>
        /// Get the sweep compliance value/resolution.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get
            {
                return GetCompliance();
            }
            set
            {
                SetCompliance(value);
            }
        }

        /// <summary>
        /// Get available sweep compliances.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get
            {
                return intrinsic.Traits.GetTypicalICompliances();
            }
        }

        /// <summary>
        /// Get the maximum settable sweep compliance value.
        /// </summary>
        ///
        public double ComplianceLimit
        {
            get
            {
                return GetComplianceLimit();
            }
        }

        /// <summary>
        /// Get the sweep power compliance value.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get
            {
                return GetPowerCompliance();
            }
            set
            {
                SetPowerCompliance(value);
            }
        }

        /// <summary>
        /// Get available power compliances.
        /// </summary>
        ///
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            get
            {
                return intrinsic.Traits.GetTypicalPowerCompliances();
            }
        }

        /// <summary>
        /// Clones an object which is the same as this setup.
        /// </summary>
        /// 
        /// <returns>The clone object which is the same as this setup.</returns>
        ///
        public override object Clone()
        {
            return new SmuVSweepRangeSetup(this);
        }

        /// <summary>
        /// Check the legitimacy of the start/stop value.
        /// </summary>
        /// 
        /// <param name="mode">Sweep mode.</param>
        ///
        public override void Inspect(SweepMode mode)
        {
            Throw.ForNull(mode);
            intrinsic.Inspect(mode);
        }

        /// <summary>
        /// Set appropriate computational range of the SMU module.
        /// </summary>
        ///
        public override void ConfineSourceRange()
        {
            // Uses the stored start and stop so the module's range covers the larger magnitude of
            // the sweep.
            double startAbs = Math.Abs(intrinsic.Start.Value);
            double stopAbs = Math.Abs(intrinsic.Stop.Value);
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, Math.Max(startAbs, stopAbs));
        }

        /// <summary>
        /// Collects measurement results a channel.
        /// </summary>
        /// 
        /// <param name="collection">The names of the data object test target.</param>
        ///
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);
            DatumDescriptor vSrcDatum = CreateVSrcDatum();
            // The voltage name and then the current name are each added only if not already
            // present; a duplicate throws, and if the current name is the duplicate the voltage
            // entry has already been added.
            if (collection.IndexOf(vSrcDatum) >= 0)
            {
                throw new DuplicateDataNameException(vSrcDatum.Name);
            }
            collection.Add(vSrcDatum);
            DatumDescriptor iCmpDatum = CreateICmpDatum();
            if (collection.IndexOf(iCmpDatum) >= 0)
            {
                throw new DuplicateDataNameException(iCmpDatum.Name);
            }
            collection.Add(iCmpDatum);
        }

        /// <summary>
        /// Collects measurement results with the name of the voltage as the measurement target and
        /// create the object data.
        /// </summary>
        /// 
        /// <param name="selection">The names of the measurement targets.</param>
        /// <param name="mode">Sweep mode.</param>
        /// <param name="step">The sweep step count.</param>
        ///
        /// <returns>The data generator was created.</returns>
        ///
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, SweepMode mode, int step)
        {
            Throw.ForNullArgs(selection, mode);
            // Returns null when this SMU's voltage is not among the selected data.
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return CreateDataGenerator(selection[index], mode, step);
            }
            return null;
        }

        /// <summary>
        /// Provides the SMU with the initial state.
        /// </summary>
        ///
        public override void Preset(ISetupContext context)
        {
            // The base preset runs first, then the SMU is resolved again from the descriptor.
            base.Preset(context);
            Preset();
        }

        /// <summary>
        /// Associates this object with a collaborative SMU object that provides the SMU's holding bias value.
        /// </summary>
        ///
        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
        }

        /// <summary>
        /// Associates this object to a pulsed bias or a pulsed sweep channel.
        /// </summary>
        ///
        public bool Associate(SmuVPulseChannelSetup setup)
        {
            Throw.ForNull(setup);
            ISmuVPulseIntrinsic intrinsicP = intrinsic as ISmuVPulseIntrinsic;
            // Only a pulsed intrinsic on the same SMU can be associated; anything else returns
            // false and changes nothing.
            if (intrinsicP == null || !setup.SmuDscr.Equals(SmuDscr))
            {
                return false;
            }
            setup.Associate(intrinsicP);
            return true;
        }

        /// <summary>
        /// Set up the SMU module.
        /// </summary>
        ///
        public override void SetUp()
        {
        }

        /// <summary>
        /// Set up the SMU module. (for case of PrimarySweepEqualizing = true)
        /// </summary>
        /// 
        /// <param name="mode">Sweep mode.</param>
        /// <param name="step">The sweep step count.</param>
        ///
        public override void PrimarySetUp(SweepMode mode, int step)
        {
            Throw.ForNull(mode);
            // The bias is set before the sweep commands are written, so it uses the start or pulse
            // base value stored at this point.
            FixUpBias();
            // Inspect throws on invalid settings, so nothing is written to the instrument unless
            // every check passes.
            ICommand[][] commands = intrinsic.Inspect(mode).ToCommands(mode, step);
            for (int i = 0; i < commands.Length; i++)
            {
                // Frames without commands are null and are skipped.
                if (commands[i] != null)
                {
                    for (int j = 0; j < commands[i].Length; j++)
                    {
                        Context.Cuios[i].Write(commands[i][j]);
                    }
                }
            }
            // The high voltage port state is set when either end of the sweep exceeds 42 V in
            // magnitude.
            UpdateHighVoltagePort(new ChannelUnitPort(intrinsic.Smu), Math.Abs(Start.Value) > HIGH_VOLTAGE || Math.Abs(Stop.Value) > HIGH_VOLTAGE);
        }

        /// <summary>
        /// Set up the SMU module. (for case of PrimarySweepEqualizing = false)
        /// </summary>
        /// 
        /// <param name="mode">Sweep mode.</param>
        /// <param name="outputNumber">Output number (Always 0).</param>
        ///
        public override void SubordinatelySetUp(SweepMode mode, int outputNumber)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get the SMU descriptor needed to specify the inserted SMU module of this setup.
        /// </summary>
        /// 
        /// <returns>The SMU descriptor needed to specify the inserted SMU module of this setup.</returns>
        ///
        protected override SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        /// <summary>
        /// Sets a SMU descriptor needed to specify the inserted SMU module of this setup.
        /// </summary>
        /// 
        /// <param name="value">The SMU descriptor needed to specify the inserted SMU module of this setup.</param>
        ///
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // Assigning a new descriptor also binds the intrinsic to the SMU it resolves to.
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }

        /// <summary>
        /// Set true if the SMU is controlled in the multichannel-pulse mode.
        /// </summary>
        /// 
        /// <param name="pulsed">true if the SMU is controlled in the multichannel-pulse mode.</param>
        ///
        private void SetMultiChannelPulsed(bool pulsed)
        {
            if (pulsed)
            {
                if (!(intrinsic is SmuVPulseSweepRangeIntrinsic))
                {
                    // Switching mode builds a new intrinsic from the current one, carrying over
                    // the values it accepts; nothing happens if the mode is already as requested.
                    intrinsic = new SmuVPulseSweepRangeIntrinsic(intrinsic);
                }
            }
            else
            {
                if (intrinsic is SmuVPulseSweepRangeIntrinsic)
                {
                    intrinsic = new SmuVSweepRangeIntrinsic(intrinsic);
                }
            }
        }

        /// <summary>
        /// Provides the SMU with the initial state.
        /// </summary>
        ///
        private void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        /// <summary>
        /// Get the sweep start value/ranging.
        /// </summary>
        ///
        /// <returns>The sweep start value/ranging.</returns>
        ///
        private IQualifiedDouble GetStart()
        {
            return intrinsic.Start;
        }

        /// <summary>
        /// Set the sweep start value/degrade ranging.
        /// </summary>
        /// 
        /// <param name="value">The sweep start value/ranging.</param>
        /// 
        private void SetStart(IQualifiedDouble value)
        {
            intrinsic.Start = value;
        }

        /// <summary>
        /// Get the sweep stop value/ranging.
        /// </summary>
        ///
        /// <returns>The sweep stop value/ranging.</returns>
        ///
        private IQualifiedDouble GetStop()
        {
            return intrinsic.Stop;
        }

        /// <summary>
        /// Set the sweep stop value/degrade ranging.
        /// </summary>
        /// 
        /// <param name="value">The sweep stop value/ranging.</param>
        ///
        private void SetStop(IQualifiedDouble value)
        {
            intrinsic.Stop = value;
        }

        /// <summary>
        /// Get the sweep compliance value/resolution.
        /// </summary>
        ///
        /// <returns>The sweep compliance value/resolution.</returns>
        ///
        private IQualifiedDouble GetCompliance()
        {
            return intrinsic.Compliance;
        }

        /// <summary>
        /// Set the sweep compliance value/resolution.
        /// </summary>
        /// 
        /// <param name="value">The sweep compliance value/resolution.</param>
        ///
        private void SetCompliance(IQualifiedDouble value)
        {
            intrinsic.Compliance = value;
        }

        /// <summary>
        /// Get the maximum settable sweep compliance value.
        /// </summary>
        ///
        /// <returns>The maximum settable sweep compliance value.</returns>
        ///
        private double GetComplianceLimit()
        {
            return intrinsic.ComplianceLimit;
        }

        /// <summary>
        /// Get the sweep power compliance value.
        /// </summary>
        ///
        /// <returns>The sweep power compliance value.</returns>
        ///
        private IQualifiedDouble GetPowerCompliance()
        {
            return intrinsic.PowerCompliance;
        }

        /// <summary>
        /// Set the sweep power compliance value.
        /// </summary>
        /// 
        /// <param name="value">The sweep power compliance value.</param>
        ///
        private void SetPowerCompliance(IQualifiedDouble value)
        {
            intrinsic.PowerCompliance = value;
        }

        /// <summary>
        /// Creates a data descriptor corresponding to a voltage source.
        /// </summary>
        ///
        private DatumDescriptor CreateVSrcDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            // The range runs from start to stop as given, so a falling sweep gives a minimum above
            // the maximum.
            range.MinValue.Value = intrinsic.Start.Value;
            range.MaxValue.Value = intrinsic.Stop.Value;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, range);
        }

        /// <summary>
        /// Creates a data descriptor corresponding to a current compliance.
        /// </summary>
        ///
        private DatumDescriptor CreateICmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            // The current range is symmetric around zero; a compliance of 0.1 gives -0.1 to 0.1.
            double limit = Math.Abs(intrinsic.Compliance.Value);
            range.MinValue.Value = -1.0 * limit;
            range.MaxValue.Value = limit;
            return new DatumDescriptor(SmuDscr.IName, null, PhysicalUnit.Current, range);
        }

        /// <summary>
        /// Creates the data generator.
        /// </summary>
        ///
        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, SweepMode mode, int step)
        {
            // With fewer than two steps the output is a constant at the start value.
            if (step < 2)
            {
                return new SmuVBiasDataGenerator(datum, intrinsic.Traits, intrinsic.Ranging, intrinsic.Start.Value);
            }
            // distLin is true only for log sweep modes.
            bool distLin = mode is LogSweepMode;
            bool dblSweep = mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode;
            return new SmuVSweepDataGenerator(datum, intrinsic.Traits, intrinsic.Ranging, distLin, dblSweep, intrinsic.Start.Value, intrinsic.Stop.Value, step);
        }

        /// <summary>
        /// Sets the correct bias value to the collaborative SMU object and
        /// fix up the power compliance value if this object is power compliant.
        /// </summary>
        ///
        private void FixUpBias()
        {
            // Nothing is done when no bias setup has been associated.
            if (bias == null)
            {
                return;
            }
            bias.Source = GetHoldBias();
            if (PowerCompliance.Value > 0.0)
            {
                // The bias current is capped at power over voltage; for example 2 W at 10 V allows
                // at most 0.2 A, and a smaller existing compliance is kept. A zero bias voltage
                // makes the quotient infinite, so the existing compliance is kept.
                bias.Compliance = new FullScaleQualifiedDouble(Math.Min(Math.Abs(PowerCompliance.Value / bias.Source.Value), Math.Abs(bias.Compliance.Value)));
            }
        }

        /// <summary>
        /// Get the holding bias value for the collaborative SMU object.
        /// </summary>
        ///
        /// <returns>The holding bias value for the collaborative SMU object.</returns>
        ///
        private IQualifiedDouble GetHoldBias()
        {
            if (intrinsic is SmuVPulseSweepRangeIntrinsic)
            {
                // In pulsed mode the hold bias is the pulse base rather than the sweep start.
                return (intrinsic as ISmuVPulseIntrinsic).PulseBase;
            }
            return intrinsic.Start;
        }

        private ISmuVSweepRangeIntrinsic intrinsic;
        private SmuDescriptor smuDscr;
        private SmuVBiasSetup bias;
    }
}
