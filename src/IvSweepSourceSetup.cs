/*
 * Holds the source side of an I/V sweep as a primary sweep, an optional secondary sweep and an
 * optional index column. It forwards inspection, range confinement, compliance collection and
 * setup to the two halves. CollectData and SelectData walk the same order: the primary sweep, its
 * synchronous sweep when enabled, the secondary sweep when enabled, and then the index. The total
 * point count is the primary sample count times the secondary count, or 1 when the secondary is
 * off, and it is checked both by Inspect and after SetUp.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// XML element name and namespace used when the setup is serialized; the writable PrimaryIO,
	/// SecondaryIO and IndexName properties carry its content.
	/// </summary>
	[XmlRoot(Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives", ElementName = "IvSweepSourceSetup")]
	public class IvSweepSourceSetup : Setup, IIvSweepSourceSetup
	{
		private PrimaryIvSweepSetup primary;
		private SecondaryIvSweepSetup secondary;
		private string indexName;
		/// <summary>
		/// Uses a null context and two virtual SMU descriptors; XML serialization needs this
		/// parameterless constructor.
		/// </summary>
		public IvSweepSourceSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual(), SmuDescriptor.CreateVirtual())
		{
		}
		public IvSweepSourceSetup(ISetupContext context, SmuDescriptor primarySmu, SmuDescriptor secondarySmu) : base(context)
		{
			Throw.ForNullArgs(primarySmu, secondarySmu);
			primary = new PrimaryIvSweepSetup(context, primarySmu);
			secondary = new SecondaryIvSweepSetup(context, secondarySmu);
			indexName = string.Empty;
		}
		/// <summary>
		/// Adopts the given halves as they are, without copying, and presets each with the context.
		/// </summary>
		protected IvSweepSourceSetup(ISetupContext context, PrimaryIvSweepSetup primary, SecondaryIvSweepSetup secondary) : base(context)
		{
			Throw.ForNullArgs(primary, secondary);
			this.primary = primary;
			this.primary.Preset(context);
			this.secondary = secondary;
			this.secondary.Preset(context);
			indexName = string.Empty;
		}
		/// <summary>
		/// Deep copy: both halves are cloned, so the copy and the original share no sweep setup.
		/// </summary>
		protected IvSweepSourceSetup(IvSweepSourceSetup x) : base(x)
		{
			primary = (PrimaryIvSweepSetup)x.primary.Clone();
			secondary = (SecondaryIvSweepSetup)x.secondary.Clone();
			indexName = x.indexName;
		}
		IPrimaryIvSweepSetup IIvSweepSourceSetup.Primary
		{
			get
			{
				return primary;
			}
		}
		public PrimaryIvSweepSetup Primary
		{
			get
			{
				return primary;
			}
		}
		/// <summary>
		/// Serialization entry point; the setter stores a clone and rejects null.
		/// </summary>
		public virtual PrimaryIvSweepSetup PrimaryIO
		{
			get
			{
				return primary;
			}
			set
			{
				primary = (PrimaryIvSweepSetup)Verify.NotNull(value).Clone();
			}
		}
		ISecondaryIvSweepSetup IIvSweepSourceSetup.Secondary
		{
			get
			{
				return secondary;
			}
		}
		public SecondaryIvSweepSetup Secondary
		{
			get
			{
				return secondary;
			}
		}
		/// <summary>
		/// Mirrors PrimaryIO: the setter stores a clone and rejects null.
		/// </summary>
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
				// Same trimming as the monitor's time-stamp name: null or blank becomes empty,
				// which turns the index column off.
				indexName = (value = ((value != null) ? value.Trim() : null)) != null && value.Length > 0 ? value : string.Empty;
			}
		}
		public override object Clone()
		{
			return new IvSweepSourceSetup(this);
		}
		public void Inspect()
		{
			primary.Inspect();
			secondary.Inspect();
			// Checks the total point count only after both halves have inspected themselves.
			AssertMonitoringTotalCountInRange();
		}
		public void ConfineSourceRange()
		{
			primary.ConfineSourceRange();
			secondary.ConfineSourceRange();
		}
		public void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);
			primary.Sweep.CollectData(collection);
			// Synchronous data is offered only while the synchronous sweep is enabled.
			if (primary.Sweep.Synchronous.Enabled)
			{
				primary.Sweep.Synchronous.CollectData(collection);
			}
			if (secondary.Sweep.Enabled)
			{
				secondary.Sweep.CollectData(collection);
			}
			if (indexName.Length > 0)
			{
				DatumDescriptor datumDescriptor = CreateIndex();
				// An index name that clashes with a datum already collected throws
				// DuplicateDataNameException.
				if (collection.IndexOf(datumDescriptor) >= 0)
				{
					throw new DuplicateDataNameException(datumDescriptor.Name);
				}
				collection.Add(datumDescriptor);
			}
		}
		public IChannelDataReader SelectData(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);
			ChannelDataGeneratorSet channelDataGeneratorSet = new ChannelDataGeneratorSet();
			ChannelDataGenerator channelDataGenerator = primary.Sweep.SelectDatum(selection);
			if (channelDataGenerator != null)
			{
				try
				{
					// An ArgumentException from the set's Add is rethrown as
					// DuplicateDataNameException naming the datum; the same pattern repeats for
					// each generator below.
					channelDataGeneratorSet.Add(channelDataGenerator);
				}
				catch (ArgumentException)
				{
					throw new DuplicateDataNameException(channelDataGenerator.DatumDscr.Name);
				}
			}
			if (primary.Sweep.Synchronous.Enabled)
			{
				ChannelDataGenerator channelDataGenerator2 = primary.Sweep.Synchronous.SelectDatum(selection);
				if (channelDataGenerator2 != null)
				{
					try
					{
						channelDataGeneratorSet.Add(channelDataGenerator2);
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(channelDataGenerator2.DatumDscr.Name);
					}
				}
			}
			if (secondary.Sweep.Enabled)
			{
				// The secondary generator also receives the primary sample count, the same factor
				// CreateIndex multiplies by.
				ChannelDataGenerator channelDataGenerator3 = secondary.Sweep.SelectDatum(selection, primary.Sweep.SampleCount);
				if (channelDataGenerator3 != null)
				{
					try
					{
						channelDataGeneratorSet.Add(channelDataGenerator3);
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(channelDataGenerator3.DatumDscr.Name);
					}
				}
			}
			if (indexName.Length > 0)
			{
				DatumDescriptor datumDescriptor = CreateIndex();
				// Unlike the sweeps, the index generator is added only when the selection contains
				// its descriptor.
				if (selection.IndexOf(datumDescriptor) >= 0)
				{
					try
					{
						channelDataGeneratorSet.Add(new IndexDataGenerator(datumDescriptor));
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(datumDescriptor.Name);
					}
				}
			}
			return channelDataGeneratorSet;
		}
		public void CollectCurrentCompliance(CurrentComplianceTable table)
		{
			primary.CollectCurrentCompliance(table);
			secondary.CollectCurrentCompliance(table);
		}
		public override void SetUp()
		{
			primary.SetUp();
			secondary.SetUp();
			// The count is rechecked after both halves are set up and before UpdateHighVoltageLamp
			// runs.
			AssertMonitoringTotalCountInRange();
			UpdateHighVoltageLamp();
		}
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			// Runs after base.Preset, then presets both halves with the Context property.
			Preset();
		}
		protected void AssertMonitoringTotalCountInRange()
		{
			int sampleCount = primary.Sweep.SampleCount;
			// A disabled secondary counts as one step. For example, 11 primary samples with a
			// secondary of 3 pass (11, 3) to AssertInRange.
			int count = secondary.Sweep.Enabled ? secondary.Sweep.Count : 1;
			IvSweepMeasurementTraits.AssertInRange(sampleCount, count);
		}
		private void Preset()
		{
			primary.Preset(Context);
			secondary.Preset(Context);
		}
		private DatumDescriptor CreateIndex()
		{
			// The index length is the total point count: 11 primary samples with 3 secondary steps
			// give CreateDatum(indexName, 1, 33), and with the secondary off it is 11.
			int sampleCount = primary.Sweep.SampleCount * (secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
			return IndexDataGenerator.CreateDatum(indexName, 1, sampleCount);
		}
	}
}
