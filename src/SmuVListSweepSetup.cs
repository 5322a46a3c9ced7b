/*
 * Configures one SMU as a voltage list-sweep source within a measurement setup. The list,
 * compliance and pulse form live in a SmuVListSweepIntrinsic, and the setup forwards its
 * properties to it. Changing PulseSourced or PulseBiased replaces the intrinsic with the
 * multi-channel, pulse or staircase form. CollectData registers the source-voltage and
 * current-compliance data names, and SelectDatum builds a data generator from the first row of the
 * list. SetUp writes the intrinsic's commands to the command units after refreshing any associated
 * bias setup, and the Smu is re-obtained through SecureSmu whenever the descriptor is set or the
 * setup is preset.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives
    using System;

    using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    using Agilent.B1500.DataModels;

    using Agilent.B1500.License.ServiceInterface;

    using ICommand = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand;
    using ICommandWriter = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ICommandWriter;
    using Command = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Command;

    using SmuVsRanging    = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging;


    #endregion


    #region SmuVListSweepSetup
    public class SmuVListSweepSetup : SmuListSweepSetup, ISmuVListSweepSetup
    {
        #region construction
        /// <summary>
        /// Creates a list sweep of a virtual SMU with the default values, for XmlSerializer.
        /// </summary>
        public SmuVListSweepSetup()
            : this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Starts in the multi-channel form with the SMU that SecureSmu returns for the descriptor;
        /// no bias setup is associated until Associate(SmuVBiasSetup) is called.
        /// </summary>
        public SmuVListSweepSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor smuDscr)
            : base(context)
        {
            Throw.ForNull(smuDscr);
            
            this.smuDscr = smuDscr;
            intrinsic    = new SmuVMultiChannelListSweepIntrinsic(SecureSmu(this.smuDscr));
            bias         = null;
        }

        /// <summary>
        /// Clones the descriptor and the intrinsic so the copy can change independently. The bias
        /// association is not carried over, so a clone's SetUp refreshes no bias until Associate is
        /// called again.
        /// </summary>
        protected SmuVListSweepSetup(SmuVListSweepSetup x) 
            : base(x)
        {
            smuDscr   = (Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor)x.smuDscr.Clone();
            intrinsic = (SmuVListSweepIntrinsic)x.intrinsic.Clone();
            bias      = null;
        }
        #endregion


        #region public properties
        /// <summary>
        /// True when the intrinsic is the pulse form; setting it converts the intrinsic through
        /// SetPulseSourced.
        /// </summary>
        public override bool PulseSourced
        {
            get
            {
                return (intrinsic is SmuVPulseListSweepIntrinsic);
            }
            set
            {
                SetPulseSourced(value);
            }
        }

        /// <summary>
        /// True when the intrinsic is the staircase form; setting it converts the intrinsic through
        /// SetPulseBiased.
        /// </summary>
        public override bool PulseBiased
        {
            get
            {
                return (intrinsic is SmuVStaircaseListSweepIntrinsic);
            }
            set
            {
                SetPulseBiased(value);
            }
        }


        /// <summary>
        /// Name of the source-voltage datum, taken from the descriptor; CollectData and SelectDatum
        /// match data by this name.
        /// </summary>
        public override String DatumName
        {
            get { return SmuDscr.VName; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override QualifiedDoubleTable Sources
        {
            get { return intrinsic.Sources; }
            set { intrinsic.Sources = value;}
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDoubleRange SourcesRange
        {
            get { return intrinsic.SourcesRange; }
        }


        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value);   }
        }

        /// <summary>
        /// Typical current compliances from the SMU's traits, independent of the current list.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get { return intrinsic.Traits.GetTypicalICompliances(); }
        }


        public double ComplianceLimit
        {
            get { return GetComplianceLimit(); }
        }


        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value);   }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            // Typical power compliances from the SMU's traits, independent of the current setting.
            get { return intrinsic.Traits.GetTypicalPowerCompliances(); }
        }


        public override int Count
        {
            get { return intrinsic.Count; }
        }


        /// <summary>
        /// The intrinsic holding the list, the compliance and the pulse form, for XmlSerializer;
        /// the setter stores a clone.
        /// </summary>
        [System.Xml.Serialization.XmlElement(typeof(SmuVMultiChannelListSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuVPulseListSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuVStaircaseListSweepIntrinsic))]
        public SmuVListSweepIntrinsic IntrinsicIO
        {
            get { return intrinsic; }
            set { intrinsic = (SmuVListSweepIntrinsic)Verify.NotNull(value).Clone(); }
        }
        #endregion


        #region public methods
        /// <summary>
        /// Goes through the copy constructor, so the clone has its own descriptor and intrinsic and
        /// no bias.
        /// </summary>
        public override Object Clone()
        {
            return new SmuVListSweepSetup(this);
        }


        /// <summary>
        /// Lets the intrinsic inspect itself first, then scans only the first row of Sources for
        /// its smallest and largest value. For {-5, 3}, min is -5 and max is 3.
        /// </summary>
        public override void Inspect()
        {
            intrinsic.Inspect();

            double min = Double.MaxValue;
            double max = Double.MinValue;

            for (int i=0; i<Sources[0].Length; i++)
            {
                double source = Sources[0][i];
                if (max < source)
                {
                    max = source;
                }
                if (min > source)
                {
                    min = source;
                }
            }

            // The port is flagged high-voltage when either end's magnitude exceeds HIGH_VOLTAGE.
            // Both ends are checked because a negative list reaches its largest magnitude at the
            // minimum.
            UpdateHighVoltagePort(new ChannelUnitPort(intrinsic.Smu), 
                                  Math.Abs(min) > HIGH_VOLTAGE ||
                                  Math.Abs(max) > HIGH_VOLTAGE);
        }


        /// <summary>
        /// Asks the SMU to confine its voltage range from the current ranging and the peak
        /// magnitude of the first list row, for example 7 for {-7, 2, 5}.
        /// </summary>
        public override void ConfineSourceRange()
        {
            intrinsic.Smu.ConfineVsRange(intrinsic.Ranging,
                                         GetPeak(intrinsic.Sources));
        }


        /// <summary>
        /// Adds the source-voltage datum, then the current-compliance datum, and throws
        /// DuplicateDataNameException for a name already present. The voltage datum is added before
        /// the current datum is checked, so a clash on the current name leaves the voltage datum in
        /// the collection.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor vSrc = CreateVSrcDatum();
            if (collection.IndexOf(vSrc) >= 0)
            {
                throw new DuplicateDataNameException(vSrc.Name);
            }
            collection.Add(vSrc);


            DatumDescriptor iCmp = CreateICmpDatum();
            if (collection.IndexOf(iCmp) >= 0)
            {
                throw new DuplicateDataNameException(iCmp.Name);
            }
            collection.Add(iCmp);
        }


        /// <summary>
        /// Returns null when no descriptor matching DatumName is in the selection; otherwise it
        /// returns a generator over the selected descriptor.
        /// </summary>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection,
                                                           int                sampleCountPerStep)
        {
            object[] tmp = {selection};
            Throw.ForNullArgs(tmp);
        
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return CreateDataGenerator(selection[index], sampleCountPerStep);
            }

            return null;
        }


        /// <summary>
        /// Runs the base preset first, then re-obtains the SMU for the current descriptor and gives
        /// it to the intrinsic.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }


        /// <summary>
        /// Links a pulse channel setup only when the intrinsic is the pulse form and both setups
        /// refer to an equal SMU descriptor. Otherwise it returns false without calling
        /// setup.Associate.
        /// </summary>
        public bool Associate(SmuVPulseChannelSetup setup)
        {
            Throw.ForNull(setup);

            var peer = intrinsic as SmuVPulseListSweepIntrinsic;
            if (peer == null   ||
                !setup.SmuDscr.Equals(smuDscr))
            {
                return false;
            }

            setup.Associate(peer);

            return true;
        }

        /// <summary>
        /// Stores the bias setup that SetUp refreshes from this sweep's lead bias; passing null
        /// ends the association.
        /// </summary>
        public void Associate(SmuVBiasSetup bias)
        {
            this.bias = bias;
        }
        #endregion


        #region public ISetup methods
        /// <summary>
        /// The bias is reset first, then the intrinsic is inspected. Its command rows are written
        /// in order, row i to Context.Cuios[i], and null rows are skipped.
        /// </summary>
        public override void SetUp()
        {
            FixUpBias();
            
            ICommand[][] commands = intrinsic.Inspect().ToCommands();
            for (int i=0; i<commands.Length; i++)
            {
                if (commands[i] != null)
                {
                    for (int j=0; j<commands[i].Length; j++)
                    {
                        Context.Cuios[i].Write(commands[i][j]);
                    }
                }
            }
        }
        
        /// <summary>
        /// Per-step commands come straight from the intrinsic for the given output index.
        /// </summary>
        public override ICommand[][] Step(int outputIndex)
        {
            return intrinsic.ToCommands(outputIndex);
        }

        
        public override ICommand[][] Step(int outputIndex, int outputOrder)
        {
            return intrinsic.ToCommands(outputIndex, outputOrder);
        }
        #endregion


        #region protected methods
        protected override Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor GetSmuDscr()
        {
            return smuDscr;
        }

        /// <summary>
        /// Assigns the field and passes the same value to SecureSmu, so the intrinsic's Smu follows
        /// the new descriptor.
        /// </summary>
        protected override void SetSmuDscr(Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor value)
        {
            intrinsic.Smu = SecureSmu(smuDscr = value);
        }
        #endregion


        #region private methods
        private IQualifiedDouble   GetCompliance()
        {
            return intrinsic.Compliance;
        }

        private void SetCompliance(IQualifiedDouble value)
        {
            intrinsic.Compliance = value;
        }

        private double GetComplianceLimit()
        {
            return intrinsic.ComplianceLimit;
        }

        private IQualifiedDouble GetPowerCompliance()
        {
            return intrinsic.PowerCompliance;
        }

        private void SetPowerCompliance(IQualifiedDouble value)
        {
            intrinsic.PowerCompliance = value;
        }


        private void Preset()
        {
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        
        /// <summary>
        /// Converts between the multi-channel and pulse forms by wrapping the current intrinsic,
        /// and nothing changes if it is already in the requested form. Turning pulse sourcing off
        /// acts only on the pulse form, so a staircase intrinsic stays as it is.
        /// </summary>
        private void SetPulseSourced(bool pulseSourced)
        {
            if (pulseSourced)
            {
                if (!(intrinsic is SmuVPulseListSweepIntrinsic))
                {
                    intrinsic = new SmuVPulseListSweepIntrinsic(intrinsic);
                }
            }
            else
            {
                if (intrinsic is SmuVPulseListSweepIntrinsic)
                {
                    intrinsic = new SmuVMultiChannelListSweepIntrinsic(intrinsic);
                }
            }
        }

        /// <summary>
        /// Turning pulse bias on replaces any non-staircase form, including the pulse form, with
        /// the staircase form. Turning it off returns a staircase intrinsic to the multi-channel
        /// form.
        /// </summary>
        private void SetPulseBiased(bool pulseBiased)
        {
            if (pulseBiased)
            {
                if (!(intrinsic is SmuVStaircaseListSweepIntrinsic))
                {
                    intrinsic = new SmuVStaircaseListSweepIntrinsic(intrinsic);
                }
            }
            else
            {
                if (intrinsic is SmuVStaircaseListSweepIntrinsic)
                {
                    intrinsic = new SmuVMultiChannelListSweepIntrinsic(intrinsic);
                }
            }
        }


        /// <summary>
        /// Returns the peak magnitude of the first row, starting from element 0 and comparing the
        /// rest; for {-7, 2, 5} it gives 7. An empty first row throws IndexOutOfRangeException.
        /// </summary>
        private double GetPeak(QualifiedDoubleTable source)
        {
            double[] raw = source[0];
            
            double peak = Math.Abs(raw[0]);
            for (int j=1; j<raw.Length; j++)
            {
                peak = Math.Max(peak, Math.Abs(raw[j]));
            }
            
            return peak;
        }


        /// <summary>
        /// Voltage datum named DatumName, with a range that CreateRange derives from the current
        /// source table.
        /// </summary>
        private DatumDescriptor CreateVSrcDatum()
        {
            return new DatumDescriptor(DatumName,
                                       null,
                                       PhysicalUnit.Voltage,
                                       CreateRange(intrinsic.Sources));
        }

        /// <summary>
        /// Current datum named after the descriptor's current name, with a range symmetric around
        /// zero. A compliance of 0.1 or -0.1 gives -0.1 to 0.1.
        /// </summary>
        private DatumDescriptor CreateICmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();
            
            double compliance = Math.Abs(intrinsic.Compliance.Value);
            range.MinValue.Value = -1.0 * compliance;
            range.MaxValue.Value =        compliance;

            return new DatumDescriptor(SmuDscr.IName,
                                       null,
                                       PhysicalUnit.Current,
                                       range);
        }


        /// <summary>
        /// The generator is built from the SMU traits, the current ranging and the first list row;
        /// sampleCountPerStep is passed through.
        /// </summary>
        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum,
                                                           int             sampleCountPerStep)
        {
            return new SmuVListSweepDataGenerator(datum,
                                                  intrinsic.Smu.Traits,
                                                  intrinsic.Ranging,
                                                  intrinsic.Sources[0],
                                                  sampleCountPerStep);
        }


        /// <summary>
        /// Does nothing without an associated bias. Otherwise it resets the bias from the lead bias
        /// the current intrinsic creates, so the bias follows the latest list and form.
        /// </summary>
        private void FixUpBias()
        {
            if (bias == null)
            {
                return;
            }

            bias.Reset(intrinsic.CreateLeadBias());
        }
        #endregion


        #region private fields
        /// <summary>
        /// Descriptor of the swept SMU; SecureSmu turns it into the Smu that the intrinsic holds.
        /// </summary>
        private Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor smuDscr;
        /// <summary>
        /// Current form of the sweep; it is replaced, not changed in place, when the pulse settings
        /// change.
        /// </summary>
        private SmuVListSweepIntrinsic        intrinsic;
        /// <summary>
        /// Optional bias setup refreshed by SetUp; it is null unless Associate sets it.
        /// </summary>
        private SmuVBiasSetup                 bias;
        #endregion
    }
    #endregion
}
