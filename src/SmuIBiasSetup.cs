/*
 * Configures one SMU channel as a current source with a voltage compliance. All settings live in a
 * single intrinsic object, and the runtime type of that object selects the mode: step, pulsed,
 * multi-channel pulsed or sampling. The mode properties replace that object with a converted one,
 * while Source, Compliance, Base and the Smu read and write through it. CollectData and
 * SelectDatum describe the sourced current and the compliance voltage as data, and build a
 * generator for the current. SetUp, WrapUp and their outputOrder overloads first call Inspect on
 * the intrinsic. They then enqueue its command rows on Context.Cuios, one queue per outer index,
 * and mark the port as high-voltage from the compliance.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// 
    /// </summary>
    public class SmuIBiasSetup : SmuBiasSetup, ISmuIBiasSetup
    {
        #region members
        /// <summary>
        /// The only source state of the setup. Pulsed, MultiChannelPulsed and Sampling report its
        /// runtime type. It is replaced rather than changed in place when the mode changes, when
        /// IntrinsicIO is set or when Reset is called, and it also holds the Smu used by GetSmu and
        /// SetSmu.
        /// </summary>
        SmuIBiasIntrinsic intrinsic;
        #endregion //members

        #region factories
        /// <summary>
        /// 
        /// </summary>
        public SmuIBiasSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="smuDscr"></param>
        public SmuIBiasSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            // A new setup always starts in step mode; the other modes are reached only by
            // converting this object through the mode setters.
            intrinsic = new SmuIStepBiasIntrinsic();
            // The Smu resolved for the descriptor is stored on the intrinsic, which is where
            // GetSmu reads it back.
            intrinsic.Smu = this.SecureSmu(smuDscr);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        protected SmuIBiasSetup(SmuIBiasSetup x)
            : base(x)
        {
            // Cloning gives the copy its own intrinsic object, so a later mode change on one setup
            // replaces only that setup's field.
            intrinsic = (SmuIBiasIntrinsic)x.intrinsic.Clone();
        }
        #endregion //factories

        #region properties
        /// <summary>
        /// 
        /// </summary>
        [XmlElement(typeof(SmuISamplingBiasIntrinsic))]
        [XmlElement(typeof(SmuIPulseChannelBiasIntrinsic))]
        [XmlElement(typeof(SmuIPulseBiasIntrinsic))]
        [XmlElement(typeof(SmuIStepBiasIntrinsic))]
        public SmuIBiasIntrinsic IntrinsicIO
        {
            // The XmlElement attributes above name the four intrinsic types so XmlSerializer can
            // write and read whichever one is held. The getter hands out a clone, not the live
            // field.
            get
            {
                return (SmuIBiasIntrinsic)this.intrinsic.Clone();
            }

            set
            {
                // The value passes Verify.NotNull and is then cloned, so the object given by the
                // caller is not kept. Setting this replaces the mode as well as the settings,
                // since the mode is the type of the stored object.
                this.intrinsic = (SmuIBiasIntrinsic)Verify.NotNull(value).Clone();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override bool Pulsed
        {
            get
            {
                // Each mode flag is a type test on the intrinsic, so the flags follow the object
                // held rather than a separate bool.
                return this.intrinsic is SmuIPulseBiasIntrinsic;
            }

            set
            {
                // True converts the intrinsic into a pulse one. False goes back to step only if it
                // is currently a pulse intrinsic; see SetPulsed.
                this.SetPulsed(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override bool MultiChannelPulsed
        {
            get
            {
                return this.intrinsic is SmuIPulseChannelBiasIntrinsic;
            }

            set
            {
                // Same conversion rule as Pulsed, but for the multi-channel pulse type; see
                // SetMultiChannelPulsed.
                this.SetMultiChannelPulsed(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override bool Sampling
        {
            get
            {
                return this.intrinsic is SmuISamplingBiasIntrinsic;
            }

            set
            {
                // Switching into or out of sampling also decides whether Base and Bases have
                // values, since only the sampling intrinsic carries a base.
                this.SetSampling(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override string DatumName
        {
            get
            {
                // The sourced-current datum is named from the descriptor's IName. SelectDatum
                // looks up this same name.
                return SmuDscr.IName;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override string IName
        {
            get
            {
                return SmuDscr.IName;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override string VName
        {
            get
            {
                // While maskingComplianceSide is set, the name is blank, matching CollectData,
                // which then leaves out the compliance datum.
                return this.maskingComplianceSide ? string.Empty : SmuDscr.VName;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override IDescriptor SourceMode
        {
            get
            {
                // Reports the current-source mode whatever the intrinsic type is.
                return B1500.Instrumentation.Models.Spa.Primitives.SmuOpModes.ISourceMode;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Base
        {
            get
            {
                // Outside sampling mode there is no base. GetBase then returns
                // CreateInvalidBaseValue() and SetBase ignores the value.
                return this.GetBase();
            }

            set
            {
                this.SetBase(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] Bases
        {
            get
            {
                // An empty array unless in sampling mode; in sampling mode the choices are the
                // SMU's typical current sources.
                return this.GetBases();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Source
        {
            get
            {
                return this.intrinsic.Source;
            }

            set
            {
                // Writes straight into the intrinsic with no check here; SetUp and WrapUp call
                // Inspect before any command is built.
                this.intrinsic.Source = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] Sources
        {
            get
            {
                // The suggested values come from the SMU traits, not from the intrinsic's mode.
                return this.intrinsic.Smu.Traits.GetTypicalISources();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public override IQualifiedDouble Compliance
        {
            get
            {
                return this.intrinsic.Compliance;
            }

            set
            {
                this.intrinsic.Compliance = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public IQualifiedDouble[] Compliances
        {
            get
            {
                // The compliance of a current source is a voltage, so the suggestions are the
                // typical voltage compliances.
                return this.intrinsic.Smu.Traits.GetTypicalVCompliances();
            }
        }
        #endregion //properties

        #region methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        public void Reset(SmuIBiasIntrinsic x)
        {
            Throw.ForNull(x);
            // Whatever the type of x, the result is a step intrinsic built from it, so Reset
            // always leaves the setup in step mode.
            this.intrinsic = new SmuIStepBiasIntrinsic(x);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="setup"></param>
        /// <returns></returns>
        public bool Associate(SmuIPulseSetup setup)
        {
            Throw.ForNull(setup);
            ISmuIPulseIntrinsic io = this.intrinsic as ISmuIPulseIntrinsic;
            // A link needs a pulse-capable intrinsic and the same SMU descriptor on both setups.
            // Otherwise nothing is changed and false is returned.
            if ((io == null) || (!setup.SmuDscr.Equals(this.SmuDscr)))
            {
                return false;
            }
            // The live intrinsic is handed over, not a clone.
            setup.Associate(io);
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="setup"></param>
        /// <returns></returns>
        public bool Associate(SmuIPulseChannelSetup setup)
        {
            Throw.ForNull(setup);
            ISmuIPulseIntrinsic io = this.intrinsic as ISmuIPulseIntrinsic;
            // Same rule as the single-pulse overload, for a multi-channel pulse setup.
            if ((io == null) || (!setup.SmuDscr.Equals(this.SmuDscr)))
            {
                return false;
            }
            setup.Associate(io);
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="collection"></param>
        public override void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            // The current datum's range is symmetric around zero and is derived from the current
            // range in CreateISrcDatum.
            DatumDescriptor isrcDscr = this.CreateISrcDatum();
            // A name already in the set would mean two setups producing the same column, so this
            // throws instead of adding a second entry.
            if (collection.IndexOf(isrcDscr) >= 0)
            {
                throw new DuplicateDataNameException(isrcDscr.Name);
            }
            collection.Add(isrcDscr);

            // The compliance voltage datum is added only when the compliance side is not masked,
            // matching the blank VName.
            if (!this.maskingComplianceSide)
            {
                DatumDescriptor vcmpDscr = this.CreateVCmpDatum();
                if (collection.IndexOf(vcmpDscr) >= 0)
                {
                    throw new DuplicateDataNameException(vcmpDscr.Name);
                }
                collection.Add(vcmpDscr);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);
            // The lookup uses a fresh descriptor holding only DatumName. If the set lacks it, null
            // is returned and no generator is built.
            int index = selection.IndexOf(new DatumDescriptor(this.DatumName));
            return (index >= 0 ? this.CreateDataGenerator(selection[index]) : null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ArgumentNullException">field element is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">contents of field is invalid</exception>
        public override void Inspect()
        {
            this.intrinsic.Inspect();
        }

        /// <summary>
        /// 
        /// </summary>
        public override void SetUp()
        {
            // Inspect runs first, so invalid contents throw before any command reaches a queue.
            this.intrinsic.Inspect();
            if (this.intrinsic is SmuIPulseBiasIntrinsic)
            {
                // Pulse mode queues the lead bias rows first and the pulse rows after them, onto
                // the same queues.
                ICommand[][] leadCommands = ((SmuIPulseBiasIntrinsic)this.intrinsic).CreateLeadBias().ToCommands();
                // Outer index n selects Context.Cuios[n]; a null row means no command for that
                // queue, and each row's commands are enqueued in array order.
                for (int index = 0; index < leadCommands.Length; index++)
                {
                    if (leadCommands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < leadCommands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(leadCommands[index][commandIndex]);
                        }
                    }
                }

                ICommand[][] commands = ((SmuIPulseBiasIntrinsic)this.intrinsic).ToCommands();
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                        }
                    }
                }
            }
            else if (this.intrinsic is SmuISamplingBiasIntrinsic)
            {
                // Sampling and step modes have no lead bias and queue only their own command rows.
                ICommand[][] commands = ((SmuISamplingBiasIntrinsic)this.intrinsic).ToCommands();
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                        }
                    }
                }
            }
            else
            {
                ICommand[][] commands = ((SmuIBiasIntrinsic)this.intrinsic).ToCommands();
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                        }
                    }
                }
            }
            // The queues are flushed only after every row has been queued, and only in this plain
            // SetUp.
            this.Context.Cuios.FlushAllQueues();
            // The port is marked high-voltage when the compliance magnitude exceeds HIGH_VOLTAGE,
            // so compliances of -X and X give the same result.
            this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputOrder"></param>
        public override int SetUp(int outputOrder)
        {
            // Only the multi-channel pulse type uses outputOrder. Every other mode runs SetUp()
            // and returns outputOrder unchanged.
            SmuIPulseChannelBiasIntrinsic io = this.intrinsic as SmuIPulseChannelBiasIntrinsic;
            if (io != null)
            {
                io.Inspect();
                ICommand[][] leadCommands = ((SmuIPulseChannelBiasIntrinsic)io).CreateLeadBias().ToCommands();
                for (int index = 0; index < leadCommands.Length; index++)
                {
                    if (leadCommands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < leadCommands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(leadCommands[index][commandIndex]);
                        }
                    }
                }

                // The pulse rows are built for this output position and follow the lead bias
                // already queued.
                ICommand[][] commands = ((SmuIPulseChannelBiasIntrinsic)io).ToCommands(outputOrder);
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                        }
                    }
                }
                // This path makes no FlushAllQueues call, unlike SetUp().
                this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);
                
                // Each multi-channel pulse channel takes one position: a call with 2 returns 3 for
                // the next channel.
                outputOrder++;
            }
            else
            {
                this.SetUp();
            }
            return outputOrder;
        }

        /// <summary>
        /// 
        /// </summary>
        public override void WrapUp()
        {
            // WrapUp checks the intrinsic and queues its own command rows, with no lead bias and
            // no flush.
            this.intrinsic.Inspect();
            ICommand[][] commands = ((SmuIBiasIntrinsic)this.intrinsic).ToCommands();
            for (int index = 0; index < commands.Length; index++)
            {
                if (commands[index] != null)
                {
                    for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                    {
                        this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                    }
                }
            }
            this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputOrder"></param>
        public override int WrapUp(int outputOrder)
        {
            // As in SetUp(int), only the multi-channel pulse type advances outputOrder; other
            // modes run WrapUp() and return it unchanged.
            SmuIPulseChannelBiasIntrinsic io = this.intrinsic as SmuIPulseChannelBiasIntrinsic;
            if (io != null)
            {
                io.Inspect();
                ICommand[][] commands = io.ToCommands(outputOrder);
                for (int index = 0; index < commands.Length; index++)
                {
                    if (commands[index] != null)
                    {
                        for (int commandIndex = 0; commandIndex < commands[index].Length; commandIndex++)
                        {
                            this.Context.Cuios[index].Enqueue(commands[index][commandIndex]);
                        }
                    }
                }
                this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);

                outputOrder++;
            }
            else
            {
                this.WrapUp();
            }
            return outputOrder;
        }

        /// <summary>
        /// makes a copy
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy goes through the protected copy constructor, which clones the intrinsic.
            return new SmuIBiasSetup(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override Smu GetSmu()
        {
            // The base class reaches the SMU through GetSmu and SetSmu, and both go to the
            // intrinsic. The Smu seen here therefore follows the intrinsic whenever that object is
            // replaced.
            return this.intrinsic.Smu;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="smu"></param>
        /// <exception cref="NullReferenceException">smu is null</exception>
        protected override void SetSmu(Smu smu)
        {
            this.intrinsic.Smu = smu;
        }

        /// <summary>
        /// Converting only when the type differs keeps a repeated true from rebuilding the
        /// intrinsic. False falls back to step only from the pulse type, so clearing Pulsed in
        /// sampling mode leaves sampling in place.
        /// </summary>
        private void SetPulsed(bool pulsed)
        {
            if (pulsed)
            {
                if (!(this.intrinsic is SmuIPulseBiasIntrinsic))
                {
                    this.intrinsic = new SmuIPulseBiasIntrinsic(this.intrinsic);
                }
            }
            else
            {
                if (this.intrinsic is SmuIPulseBiasIntrinsic)
                {
                    this.intrinsic = new SmuIStepBiasIntrinsic(this.intrinsic);
                }
            }
        }

        /// <summary>
        /// Same pattern as SetPulsed for the multi-channel pulse type; clearing it while another
        /// mode is held does nothing.
        /// </summary>
        private void SetMultiChannelPulsed(bool pulsed)
        {
            if (pulsed)
            {
                if (!(this.intrinsic is SmuIPulseChannelBiasIntrinsic))
                {
                    this.intrinsic = new SmuIPulseChannelBiasIntrinsic(this.intrinsic);
                }
            }
            else
            {
                if (this.intrinsic is SmuIPulseChannelBiasIntrinsic)
                {
                    this.intrinsic = new SmuIStepBiasIntrinsic(this.intrinsic);
                }
            }
        }

        /// <summary>
        /// Entering sampling wraps the current intrinsic, whatever its mode, into a sampling one;
        /// leaving sampling goes back to step.
        /// </summary>
        private void SetSampling(bool sampling)
        {
            if (sampling)
            {
                if (!(this.intrinsic is SmuISamplingBiasIntrinsic))
                {
                    this.intrinsic = new SmuISamplingBiasIntrinsic(this.intrinsic);
                }
            }
            else
            {
                if (this.intrinsic is SmuISamplingBiasIntrinsic)
                {
                    this.intrinsic = new SmuIStepBiasIntrinsic(this.intrinsic);
                }
            }
        }

        private DatumDescriptor CreateISrcDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // Fallback bound, kept when the ranging lookup below throws.
            double imax = this.intrinsic.Smu.Traits.GetMaxIsFor(0.0);

            try
            {
                // The bound comes from the present ranging and source value. If the traits reject
                // that pair with ArgumentOutOfRangeException, the GetMaxIsFor(0.0) bound stays.
                imax = this.intrinsic.Smu.Traits.GetIsRange(this.intrinsic.Ranging, this.intrinsic.Source.Value).AbsMaxValue;

            }
            catch (ArgumentOutOfRangeException)
            {
            }
            // The range is symmetric: an imax of 0.1 gives -0.1 to 0.1.
            range.MinValue.Value = -1.0 * imax;
            range.MaxValue.Value = imax;
            return new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, range);
        }

        private DatumDescriptor CreateVCmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // The magnitude is used, so a compliance of -2 or 2 both give the range -2 to 2.
            double vmax = Math.Abs(this.intrinsic.Compliance.Value);

            range.MinValue.Value = -1.0 * vmax;
            range.MaxValue.Value = vmax;
            // The name is read from SmuDscr.VName directly, not from the masked VName property;
            // CollectData calls this only when unmasked.
            return new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
        {
            // Sampling mode gets a generator that also knows the base value and stepIndexQuery.
            // Every other mode gets one built from the source value alone.
            SmuISamplingBiasIntrinsic io = this.intrinsic as SmuISamplingBiasIntrinsic;
            if (io != null)
            {
                return new SmuIStepBiasDataGenerator(datum, io.Smu.Traits, io.Ranging, io.Base.Value, io.Source.Value, this.stepIndexQuery);
            }
            else
            {
                return new SmuIBiasDataGenerator(datum, this.intrinsic.Smu.Traits, this.intrinsic.Ranging, this.intrinsic.Source.Value);
            }
        }

        private IQualifiedDouble GetBase()
        {
            SmuISamplingBiasIntrinsic io = this.intrinsic as SmuISamplingBiasIntrinsic;
            return (io != null) ? io.Base : CreateInvalidBaseValue();
        }

        private void SetBase(IQualifiedDouble value)
        {
            SmuISamplingBiasIntrinsic io = this.intrinsic as SmuISamplingBiasIntrinsic;
            if (io != null)
            {
                io.Base = value;
            }
        }

        private IQualifiedDouble[] GetBases()
        {
            SmuISamplingBiasIntrinsic io = this.intrinsic as SmuISamplingBiasIntrinsic;
            // The intrinsic is tested only for its type; the values themselves come from the
            // traits.
            return (io != null) ? this.intrinsic.Smu.Traits.GetTypicalISources() : new IQualifiedDouble[0];
        }

        private static void Fallback(SmuIBiasSetup sender, EventArgs e)
        {
        }
        #endregion //methods
    }
}
