/*
 * Builds the source side of an IV list sweep from a primary list part and a secondary sweep part,
 * and can be serialized to XML. It passes checks, range limits, data collection, data selection
 * and setup to both parts. The secondary part is used only when its sweep is enabled. It can add
 * an index datum that counts 1 up to the product of the two point counts. The total count is
 * checked against the IV sweep limits both in Inspect and after SetUp.
 */
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    [XmlRoot("IvListSweepSourceSetup", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public class IvListSweepSourceSetup : Setup, IIvListSweepSourceSetup
    {
        private PrimaryIvListSweepSetup primary;
        private SecondaryIvListSweepSetup secondary;

        private string indexName = string.Empty;

        #region ctor

        /// <summary>
        /// Parameterless constructor for XmlSerializer. It uses a null context and a virtual SMU
        /// for the secondary part.
        /// </summary>
        public IvListSweepSourceSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public IvListSweepSourceSetup(ISetupContext context, SmuDescriptor secondarySmu)
            : base(context)
        {
            Throw.ForNull(secondarySmu);

            primary = new PrimaryIvListSweepSetup(context);
            secondary = new SecondaryIvListSweepSetup(context, secondarySmu);
        }

        /// <summary>
        /// The given parts are preset against this context before they are stored.
        /// </summary>
        protected IvListSweepSourceSetup(ISetupContext context, PrimaryIvListSweepSetup primary, SecondaryIvListSweepSetup secondary)
            : base(context)
        {
            Throw.ForNullArgs(primary, secondary);

            this.primary = primary;
            this.primary.Preset(context);

            this.secondary = secondary;
            this.secondary.Preset(context);
        }

        /// <summary>
        /// The parts are cloned, so the copy and the source never share a primary or secondary
        /// object.
        /// </summary>
        protected IvListSweepSourceSetup(IvListSweepSourceSetup x)
            : base(x)
        {
            primary = (PrimaryIvListSweepSetup)x.primary.Clone();
            secondary = (SecondaryIvListSweepSetup)x.secondary.Clone();
            indexName = x.indexName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The parts are get-only, so XmlSerializer carries them through PrimaryIO and SecondaryIO.
        /// </summary>
        [XmlIgnore]
        IPrimaryIvListSweepSetup IIvListSweepSourceSetup.Primary => primary;

        [XmlIgnore]
        public PrimaryIvListSweepSetup Primary => primary;

        [XmlIgnore]
        ISecondaryIvListSweepSetup IIvListSweepSourceSetup.Secondary => secondary;

        [XmlIgnore]
        public SecondaryIvListSweepSetup Secondary => secondary;

        /// <summary>The primary part for XmlSerializer; the setter stores a clone.</summary>
        public PrimaryIvListSweepSetup PrimaryIO
        {
            get { return primary; }
            set { primary = (PrimaryIvListSweepSetup)Verify.NotNull(value).Clone(); }
        }

        /// <summary>The secondary part for XmlSerializer; the setter stores a clone.</summary>
        public SecondaryIvListSweepSetup SecondaryIO
        {
            get { return secondary; }
            set { secondary = (SecondaryIvListSweepSetup)Verify.NotNull(value).Clone(); }
        }

        /// <summary>
        /// Null or whitespace becomes empty, which leaves out the index datum.
        /// </summary>
        public string IndexName
        {
            get { return indexName; }
            set { indexName = value == null ? string.Empty : value.Trim(); }
        }

        #endregion

        #region Public Method

        public override object Clone()
        {
            return new IvListSweepSourceSetup(this);
        }

        /// <summary>
        /// Each part checks itself first. Then the combined point count is checked against the
        /// sweep limits.
        /// </summary>
        public void Inspect()
        {
            primary.Inspect();
            secondary.Inspect();

            AssertMonitoringTotalCountInRange();
        }

        public void ConfineSourceRange()
        {
            primary.ConfineSourceRange();
            secondary.ConfineSourceRange();
        }

        /// <summary>
        /// Adds the primary datum first, then the secondary datum only when that sweep is enabled,
        /// then the index. So a disabled secondary sweep adds nothing.
        /// </summary>
        public void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            primary.CollectData(collection);

            if (secondary.Sweep.Enabled)
            {
                secondary.Sweep.CollectData(collection);
            }

            if (indexName.Length > 0)
            {
                DatumDescriptor descriptor = CreateIndex();

                // Extra protection against conflicted name but normally should not catch anything.
                // Because embedded data should have been cleared.
                if (0 <= collection.IndexOf(descriptor))
                {
                    throw new DuplicateDataNameException(descriptor.Name);
                }

                collection.Add(descriptor);
            }
        }

        public IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            ChannelDataGeneratorSet generatorSet = primary.SelectData(selection);

            if (secondary.Sweep.Enabled)
            {
                // The primary count is passed so the secondary generator can relate its values to
                // the primary points.
                ChannelDataGenerator generator = secondary.Sweep.SelectDatum(selection, primary.Count);

                if (generator != null)
                {
                    try
                    {
                        generatorSet.Add(generator);
                    }
                    catch (System.ArgumentException)
                    {
                        throw new DuplicateDataNameException(generator.DatumDscr.Name);
                    }
                }
            }

            if (indexName.Length > 0)
            {
                DatumDescriptor index = CreateIndex();

                // The index generator is added only when the caller selected the index datum, not
                // just because a name is set.
                if (0 <= selection.IndexOf(index))
                {
                    try
                    {
                        generatorSet.Add(new IndexDataGenerator(index));
                    }
                    catch (System.ArgumentException)
                    {
                        throw new DuplicateDataNameException(index.Name);
                    }
                }
            }

            return generatorSet;
        }


        /// <summary>
        /// Writes one transient arm and `steps` transient triggers. These go only to the primary
        /// part's channels, each through the writer for its frame.
        /// </summary>
        public void ApplyTriggerCount(int steps)
        {
            ChannelCollection channels = primary.GetChannels();

            ArmTranCoun arm = new ArmTranCoun();
            arm.Count = 1;

            TrigTranCoun trig = new TrigTranCoun();
            trig.Count = steps;

            foreach (Channel channel in channels)
            {
                int frameIndex = channel.FrameIndex;
                arm.Channel = trig.Channel = channel;
                ((ICommandWriter)Context.Cuios[frameIndex]).Write(arm);
                ((ICommandWriter)Context.Cuios[frameIndex]).Write(trig);
            }
        }

        /// <summary>
        /// Both parts are set up before the total count is checked. The high voltage lamp is
        /// updated last, after the check passes.
        /// </summary>
        public override void SetUp()
        {
            primary.SetUp();
            secondary.SetUp();

            AssertMonitoringTotalCountInRange();

            UpdateHighVoltageLamp();
        }

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);

            // The parts are preset after base.Preset, so they get Context as it stands after the
            // base preset.
            Preset();
        }

        #endregion

        #region Helper

        protected void AssertMonitoringTotalCountInRange()
        {
            // A disabled secondary sweep counts as one step, so only the primary count is checked.
            IvSweepMeasurementTraits.AssertInRange(primary.Count, secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
        }

        private void Preset()
        {
            primary.Preset(Context);
            secondary.Preset(Context);
        }

        private DatumDescriptor CreateIndex()
        {
            // For example, 11 primary points and 3 secondary steps give an index from 1 to 33.
            // With the secondary sweep disabled the index runs from 1 to 11.
            int totalCount = primary.Count * (secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);

            return IndexDataGenerator.CreateDatum(indexName, 1, totalCount);
        }

        #endregion
    }
}
