/*
 * Configures the source side of a two-level IV sweep: a primary multi-channel sweep, a secondary
 * sweep on one SMU, and an optional index datum. Inspection, range confinement and setup go to the
 * primary and then the secondary. Inspect and both SetUp overloads then check the total monitoring
 * count, which is primary samples times secondary steps, or times 1 when the secondary sweep is
 * off. CollectData and SelectData mirror each other: one gathers available descriptors and the
 * other builds a generator for a selection, each from the primary, the enabled secondary sweep and
 * the index. The IO properties are the XML-serialized ones and store clones.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Root element name and namespace used for XML serialization.
    /// </summary>
    [XmlRoot("MultiChannelIvSweepSourceSetup", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
    public class MultiChannelIvSweepSourceSetup : Setup, IMultiChannelIvSweepSourceSetup
    {
        private PrimaryMultiChannelIvSweepSetup primary;
        private SecondaryIvSweepSetup secondary;
        /// <summary>
        /// Optional index datum name; empty disables the index in both CollectData and SelectData.
        /// </summary>
        private string indexName;

        /// <summary>
        /// Chains with a NullSetupContext and a virtual SMU descriptor for the secondary sweep.
        /// </summary>
        public MultiChannelIvSweepSourceSetup()
            : this((ISetupContext)new NullSetupContext(), ServiceInterface.SmuDescriptor.CreateVirtual())
        {
        }

        public MultiChannelIvSweepSourceSetup(ISetupContext context, ServiceInterface.SmuDescriptor secondarySmu)
            : base(context)
        {
            // Rejects a null secondary SMU before either child setup is built.
            Throw.ForNullArgs(secondarySmu);

            this.primary = new PrimaryMultiChannelIvSweepSetup(context);
            this.secondary = new SecondaryIvSweepSetup(context, secondarySmu);
            this.indexName = string.Empty;
        }

        /// <summary>
        /// Adopts the given children as they are and presets each one with context.
        /// </summary>
        protected MultiChannelIvSweepSourceSetup(ISetupContext context, PrimaryMultiChannelIvSweepSetup primary, SecondaryIvSweepSetup secondary)
            : base(context)
        {
            Throw.ForNullArgs(primary, secondary);

            this.primary = primary;
            this.primary.Preset(context);
            this.secondary = secondary;
            this.secondary.Preset(context);
            this.indexName = string.Empty;
        }

        /// <summary>
        /// Clones both children, so changes to the copy's children don't reach the source.
        /// </summary>
        protected MultiChannelIvSweepSourceSetup(MultiChannelIvSweepSourceSetup x)
            : base(x)
        {
            this.primary = (PrimaryMultiChannelIvSweepSetup)x.primary.Clone();
            this.secondary = (SecondaryIvSweepSetup)x.secondary.Clone();
            this.indexName = x.indexName;
        }

        [XmlIgnore]
        IPrimaryMultiChannelIvSweepSetup IMultiChannelIvSweepSourceSetup.Primary
        {
            get { return primary; }
        }

        [XmlIgnore]
        public PrimaryMultiChannelIvSweepSetup Primary
        {
            get { return primary; }
        }

        /// <summary>
        /// Serialized accessor. The setter rejects null and stores a clone, so later changes to the
        /// assigned object don't affect this setup.
        /// </summary>
        public virtual PrimaryMultiChannelIvSweepSetup PrimaryIO
        {
            get
            {
                return primary;
            }
            set
            {
                primary = (PrimaryMultiChannelIvSweepSetup)Verify.NotNull(value).Clone();
            }
        }

        [XmlIgnore]
        ISecondaryIvSweepSetup IMultiChannelIvSweepSourceSetup.Secondary
        {
            get { return secondary; }
        }

        [XmlIgnore]
        public SecondaryIvSweepSetup Secondary
        {
            get { return secondary; }
        }

        public virtual SecondaryIvSweepSetup SecondaryIO
        {
            get
            {
                return secondary;
            }
            set
            {
                secondary = (SecondaryIvSweepSetup)Verify.NotNull(value).Clone();
            }
        }

        public string IndexName
        {
            get
            {
                return indexName;
            }
            set
            {
                // Trims the input; null or whitespace becomes empty, which disables the index.
                indexName = (value != null && (value = value.Trim()).Length > 0)
                    ? value : string.Empty;
            }
        }

        public override object Clone()
        {
            return new MultiChannelIvSweepSourceSetup(this);
        }

        /// <summary>
        /// Inspects the primary and then the secondary, then checks the combined monitoring count.
        /// </summary>
        public void Inspect()
        {
            this.primary.Inspect();
            this.secondary.Inspect();

            this.AssertMonitoringTotalCountInRange();
        }

        public void ConfineSourceRange()
        {
            this.primary.ConfineSourceRange();
            this.secondary.ConfineSourceRange();
        }

        /// <summary>
        /// Adds primary data, then secondary sweep data when that sweep is enabled, then the index.
        /// It rejects a null collection and throws DuplicateDataNameException when the index
        /// descriptor is already present.
        /// </summary>
        public void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            this.primary.CollectData(collection);

            if (this.secondary.Sweep.Enabled)
            {
                this.secondary.Sweep.CollectData(collection);
            }

            if (this.indexName.Length > 0)
            {
                var descriptor = this.CreateIndex();

                if (collection.IndexOf(descriptor) >= 0)
                {
                    throw new DuplicateDataNameException(descriptor.Name);
                }

                collection.Add(descriptor);
            }
        }

        /// <summary>
        /// Starts from the primary's generator and appends to it. The secondary datum is sized with
        /// primary.SampleCount.
        /// </summary>
        public IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            var generator = primary.SelectData(selection);

            if (secondary.Sweep.Enabled)
            {
                // Null means the secondary datum isn't selected, and nothing is appended.
                var sweepGen = secondary.Sweep.SelectDatum(selection, primary.SampleCount);

                if (sweepGen != null)
                {
                    try
                    {
                        generator.Add(sweepGen);
                    }
                    catch (ArgumentException)
                    {
                        throw new DuplicateDataNameException(sweepGen.DatumDscr.Name);
                    }
                }
            }

            if (this.indexName.Length > 0)
            {
                var descriptor = this.CreateIndex();

                // The index generator is added only when the selection itself contains the index
                // descriptor.
                if (selection.IndexOf(descriptor) >= 0)
                {
                    try
                    {
                        generator.Add(new IndexDataGenerator(descriptor));
                    }
                    catch (ArgumentException)
                    {
                        throw new DuplicateDataNameException(descriptor.Name);
                    }
                }
            }

            return generator;
        }

        /// <summary>
        /// Sets up both children, then checks the count, then updates the high-voltage lamp. An
        /// out-of-range count throws after the children are already set up.
        /// </summary>
        public override void SetUp()
        {
            this.primary.SetUp();
            this.secondary.SetUp();
            this.AssertMonitoringTotalCountInRange();
            base.UpdateHighVoltageLamp();
        }

        /// <summary>
        /// Passes the output order through the primary and returns the updated value. Unlike
        /// SetUp(), it doesn't update the high-voltage lamp.
        /// </summary>
        public int SetUp(int outputOrder)
        {
            outputOrder = this.primary.SetUp(outputOrder);
            this.secondary.SetUp();
            this.AssertMonitoringTotalCountInRange();

            return outputOrder;
        }

        /// <summary>
        /// Runs the base preset first, then presets both children with base.Context.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }

        /// <summary>
        /// For example, 101 primary samples with a 5-step secondary sweep gives (101, 5); with the
        /// secondary disabled it gives (101, 1).
        /// </summary>
        protected void AssertMonitoringTotalCountInRange()
        {
            IvSweepMeasurementTraits.AssertInRange(this.primary.SampleCount,
                this.secondary.Sweep.Enabled ? this.secondary.Sweep.Count : 1);
        }

        private void Preset()
        {
            this.primary.Preset(base.Context);
            this.secondary.Preset(base.Context);
        }

        /// <summary>
        /// The index length is the primary StepCount times the secondary count, or times 1 when the
        /// secondary is disabled. For example, 11 steps and 3 secondary steps give 33. This uses
        /// StepCount, while the range check uses SampleCount.
        /// </summary>
        private DatumDescriptor CreateIndex()
        {
            return IndexDataGenerator.CreateDatum(
                this.indexName, 1, this.primary.StepCount * (this.secondary.Sweep.Enabled ? this.secondary.Sweep.Count : 1));
        }
    }
}
