/*
 * Configures one SMU to force a list of currents under a voltage compliance, as the swept output
 * of a measurement. The list, compliance, ranging and pulse form all live in one intrinsic object.
 * That intrinsic takes one of three forms: multi-channel by default, pulse when PulseSourced is
 * set, and staircase when PulseBiased is set. Changing the form builds a new intrinsic from the
 * old one. CollectData publishes a current datum and a compliance datum; SelectDatum matches the
 * current datum back and returns a data generator for it. SetUp first hands the intrinsic's lead
 * bias to any associated bias setup, then writes the intrinsic's commands to the channel
 * interfaces.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIListSweepSetup : SmuListSweepSetup, ISmuIListSweepSetup
    {
        #region Private Member
        /// <summary>
        /// Descriptor of the driven SMU; its IName names the forced-current datum and its VName
        /// names the compliance-voltage datum.
        /// </summary>
        private SmuDescriptor   smuDscr;
        /// <summary>
        /// Every list, compliance and count property forwards to this object, and the pulse toggles
        /// replace it with a different form built from it.
        /// </summary>
        private SmuIListSweepIntrinsic intrinsic;
        /// <summary>
        /// Bias setup given through Associate; while it is null, SetUp skips the lead-bias
        /// hand-off.
        /// </summary>
        private SmuIBiasSetup bias;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a list sweep of a virtual SMU with the default values, for XmlSerializer.
        /// </summary>
        public SmuIListSweepSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }
        /// <summary>
        /// Rejects a null descriptor, then starts in the multi-channel form, bound to the SMU
        /// secured from that descriptor.
        /// </summary>
        public SmuIListSweepSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
        {
            Throw.ForNull(smuDscr);
            this.smuDscr = smuDscr;
            this.intrinsic = new SmuIMultiChannelListSweepIntrinsic(SecureSmu(this.smuDscr));
            this.bias = null;
        }
        /// <summary>
        /// Descriptor and intrinsic are cloned so the copy can be edited on its own; the bias
        /// association is not copied, so the copy has none until Associate is called again.
        /// </summary>
        protected SmuIListSweepSetup(SmuIListSweepSetup x) : base(x)
        {
            this.smuDscr = x.smuDscr.Clone();
            this.intrinsic = (SmuIListSweepIntrinsic) x.intrinsic.Clone();
            this.bias = null;
        }
        #endregion
        #region Public Properties
        public override bool PulseSourced
        {
            get
            { 
                // True only while the intrinsic is the pulse form; the setter swaps forms through
                // SetPulseSourced.
                return (this.intrinsic is SmuIPulseListSweepIntrinsic);
            }
            set
            {
                this.SetPulseSourced(value);
            }
        }
        public override  bool PulseBiased
        {
            get
            {
                // True only while the intrinsic is the staircase form; the setter swaps forms
                // through SetPulseBiased.
                return (this.intrinsic is SmuIStaircaseListSweepIntrinsic);
            }
            set
            {
                this.SetPulseBiased(value);
            }
        }
        public override string DatumName
        {
            get
            {
               return smuDscr.IName;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public override QualifiedDoubleTable Sources
        {
            get
            {
                return this.intrinsic.Sources;
            }
            set
            {
                this.intrinsic.Sources = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDoubleRange SourcesRange
        {
            get
            {
                return this.intrinsic.SourcesRange;
            }
        }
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
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] Compliances
        {
            get
            {
                // Offers voltage compliances, because a current source is limited in voltage.
                return this.intrinsic.Traits.GetTypicalVCompliances();
            }
        }
        public double ComplianceLimit
        {
            get
            {
                return this.GetComplianceLimit();
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble PowerCompliance
        {
            get
            {
                return this.GetPowerCompliance();
            }
            set
            {
                this.SetPowerCompliance(value);
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[] PowerCompliances
        {
            get
            {
                return this.intrinsic.Traits.GetTypicalPowerCompliances();
            }
        }
        public override int Count
        {
            get
            {
                return this.intrinsic.Count;
            }
        }
        /// <summary>
        /// The intrinsic holding the list, the compliance and the pulse form, for XmlSerializer;
        /// the setter stores a clone.
        /// </summary>
        [System.Xml.Serialization.XmlElement(typeof(SmuIMultiChannelListSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuIPulseListSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuIStaircaseListSweepIntrinsic))]
        public SmuIListSweepIntrinsic IntrinsicIO
        {
            get
            {
                return this.intrinsic;
            }
            set
            {
                // A null element fails Verify.NotNull before Clone is reached.
                this.intrinsic = (SmuIListSweepIntrinsic) Verify.NotNull(value).Clone();
            }
        }
        #endregion
        #region Implements Setup
        public override object  Clone()
        {
             return new SmuIListSweepSetup(this);
        }
        public override void Inspect ()
        {
            // The intrinsic is checked first. The port is then marked high-voltage when the
            // compliance magnitude exceeds 42: a compliance of -100 gives 100 > 42 and sets the
            // flag, while 40 clears it.
            this.intrinsic.Inspect();
            this.UpdateHighVoltagePort(new ChannelUnitPort((ChannelUnit)this.intrinsic.Smu), (System.Math.Abs(GetCompliance().Value)>42d));
        }
        #endregion
        #region Implements SmuSourceListSetup
        /// <summary>
        /// Publishes two descriptors: the forced current under IName, with a range taken from the
        /// source list, and the compliance voltage under VName.
        /// </summary>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            DatumDescriptor isrc = CreateISrcDatum();
            // A clash on either name throws DuplicateDataNameException. The current datum is added
            // before the compliance is checked, so a clash on the second name leaves the first one
            // already in the set.
            if (0 <= collection.IndexOf(isrc))
            {
                 throw new DuplicateDataNameException(isrc.Name);
            }
            collection.Add(isrc);

            DatumDescriptor vcmp = CreateVCmpDatum();
            if (0 <= collection.IndexOf(vcmp))
            {
                 throw new DuplicateDataNameException(vcmp.Name);
            }
            collection.Add(vcmp);
        }
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNullArgs(selection);

            // The lookup uses a descriptor that carries only DatumName. Null means this sweep's
            // current was not selected.
            int index = selection.IndexOf(new DatumDescriptor(this.DatumName));
            if (0 <= index)
            {
                return CreateDataGenerator(selection[index], sampleCountPerStep);
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region ISetupWritable
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }
        #endregion
        #region Implements ISmuIListSweepSetup
        /// <summary>
        /// Links a pulse channel setup to the pulse intrinsic. It returns false, changing nothing,
        /// when the sweep is not in pulse form or the setup belongs to a different SMU.
        /// </summary>
        public bool   Associate(SmuIPulseChannelSetup setup)
        {
            Throw.ForNull(setup);
            SmuIPulseListSweepIntrinsic pulseIntrinsic = this.intrinsic as SmuIPulseListSweepIntrinsic;
            if((null == pulseIntrinsic) || !setup.SmuDscr.Equals(smuDscr))
            {
                return false;
            }
            setup.Associate(pulseIntrinsic);
            return true;
        }
        public void   Associate(SmuIBiasSetup bias)
        {
            // Replaces any earlier association; passing null removes it.
            this.bias = bias;
        }
        #endregion
        #region ISetup
        public override void SetUp()
        {
            // Runs before the commands are built, so the bias setup reflects the current lead
            // bias.
            FixUpBias();
            // The outer array index selects the interface in Context.Cuios and the inner index
            // gives the write order; a null row means that interface gets no commands.
            ICommand[][] commands = this.intrinsic.Inspect().ToCommands();
            for(int channelIndex=0; channelIndex<commands.Length; ++channelIndex)
            {
                if(null == commands[channelIndex])
                {
                    continue;
                }
                for(int commandIndex=0; commandIndex <commands[channelIndex].Length; ++commandIndex)
                {
                    Context.Cuios[channelIndex].Write(commands[channelIndex][commandIndex]);
                }
            }
        }
        public override ICommand[][] Step(int outputIndex)
        {
            // Commands that move the output to list point outputIndex, built entirely by the
            // intrinsic.
            return this.intrinsic.ToCommands(outputIndex);
        }
        public override ICommand[][] Step(int outputIndex, int outputOrder)
        {
            return this.intrinsic.ToCommands(outputIndex, outputOrder);
        }
        #endregion
        #region Private Methods
        private void Preset()
        {
            // Rebinds the intrinsic to the SMU secured from the descriptor in the new context.
            this.intrinsic.Smu = SecureSmu(this.smuDscr);
        }
        /// <summary>
        /// True keeps an existing pulse form and otherwise wraps the current intrinsic. False
        /// reverts only a pulse form to multi-channel; any other form is left as it is.
        /// </summary>
        private void SetPulseSourced(bool pulseSourced)
        {
            if (pulseSourced)
            {
                if(this.intrinsic is SmuIPulseListSweepIntrinsic)
                {
                    return;
                }
                this.intrinsic = new SmuIPulseListSweepIntrinsic(this.intrinsic);
            }
            else
            {
                if (this.intrinsic is SmuIPulseListSweepIntrinsic)
                {
                    this.intrinsic = new SmuIMultiChannelListSweepIntrinsic(this.intrinsic);
                }
            }
        }
        /// <summary>
        /// Same pattern as SetPulseSourced, for the staircase form: false reverts only a staircase
        /// intrinsic.
        /// </summary>
        private void SetPulseBiased(bool pulseBiased)
        {
            if (pulseBiased)
            {
                if(this.intrinsic is SmuIStaircaseListSweepIntrinsic)
                {
                    return;
                }
                this.intrinsic = new SmuIStaircaseListSweepIntrinsic(this.intrinsic);
            }
            else 
            {
                if (this.intrinsic is SmuIStaircaseListSweepIntrinsic)
                {
                    this.intrinsic = new SmuIMultiChannelListSweepIntrinsic(this.intrinsic);
                }
            }
        }
        #endregion
        #region Accessor Implementation
        #region Smu Descriptor
        protected override SmuDescriptor    GetSmuDscr()
        {
            return this.smuDscr;
        }
        protected override void SetSmuDscr(SmuDescriptor value)
        {
            // Stores the new descriptor first, then rebinds the intrinsic to the SMU secured from
            // it.
            this.intrinsic.Smu = SecureSmu(this.smuDscr = value);
        }
        #endregion
        #region Compliance
        private IQualifiedDouble    GetCompliance()
        {
            return this.intrinsic.Compliance;
        }
        private void    SetCompliance(IQualifiedDouble value)
        {
            this.intrinsic.Compliance = value;
        }
        private double  GetComplianceLimit()
        {
            return this.intrinsic.ComplianceLimit;
        }
        private IQualifiedDouble    GetPowerCompliance()
        {
            return this.intrinsic.PowerCompliance;
        }
        private void                SetPowerCompliance(IQualifiedDouble value)
        {
            this.intrinsic.PowerCompliance = value;
        }
        #endregion
        #endregion
        #region Private Methods
        private DatumDescriptor CreateISrcDatum()
        {
            // The range comes from CreateRange over the current source list.
            return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, CreateRange(this.intrinsic.Sources));
        }
        /// <summary>
        /// Builds a range symmetric about zero from the compliance magnitude: a compliance of -2.5
        /// gives -2.5 to 2.5.
        /// </summary>
        private DatumDescriptor CreateVCmpDatum()
        {
            QualifiedDoubleRange    range = new QualifiedDoubleRange();
            double  value = System.Math.Abs(this.intrinsic.Compliance.Value);

            range.MinValue.Value = -1 * value;
            range.MaxValue.Value = value;

            return new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, range);
        }
        private SmuSourceDataGenerator  CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
        {
            // Passes the first list entry, Sources[0], together with the SMU traits, the
            // intrinsic's ranging and the per-step sample count.
            return new SmuIListSweepDataGenerator(datum, this.intrinsic.Smu.Traits, this.intrinsic.Ranging, this.intrinsic.Sources[0], sampleCountPerStep);
        }
        /// <summary>
        /// Does nothing when no bias is associated; otherwise resets the bias setup to the lead
        /// bias created by the intrinsic.
        /// </summary>
        private void FixUpBias()
        {
            if(null == bias)
            {
                return;
            }
            bias.Reset(intrinsic.CreateLeadBias());
        }
        #endregion
    }
}
