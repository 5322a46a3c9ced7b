/*
 * Keeps a secondary SMU voltage list sweep: a list of source voltages, a current compliance, and a
 * voltage-bias intrinsic that turns one voltage at a time into instrument commands. Setting the
 * list checks each value against a clone of the intrinsic, then raises the intrinsic's source to
 * the list's peak. Step writes the indexed list value into the intrinsic, refreshes its
 * compliance, and queues its commands on the context's CUIO queues. SetUp inspects every list
 * value first, then copies the first value and the compliance into an associated bias setup, if
 * there is one. Pulsed swaps the intrinsic between step and pulse-channel kinds.
 */
using System;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	#region SmuSecondaryVListSweepSetup

	public class SmuSecondaryVListSweepSetup : SmuSecondaryListSweepSetup, ISmuSecondaryVListSweepSetup
	{
		#region Representation

		/// <summary>
		/// The intrinsic's SMU is derived from this descriptor through SecureSmu, so it is
		/// refreshed whenever the descriptor changes or Preset runs.
		/// </summary>
		private SmuDescriptor smuDscr;
		/// <summary>
		/// The instance's own copy of the list; SourcesIO hands out this array itself, not a copy.
		/// </summary>
		private double[] sources;
		/// <summary>
		/// Kept apart from the intrinsic because Step and InspectIntrinsic rewrite the intrinsic's
		/// compliance from this value.
		/// </summary>
		private double compliance;
		private double powerCompliance;
		/// <summary>
		/// Holds either an SmuVStepBiasIntrinsic or an SmuVPulseChannelBiasIntrinsic, as Pulsed
		/// selects.
		/// </summary>
		private SmuVBiasIntrinsic intrinsic;
		/// <summary>
		/// Set only through Associate and reset to null by both constructors, so a clone has no
		/// bias until it is associated again.
		/// </summary>
		private SmuVBiasSetup bias;

		public SmuSecondaryVListSweepSetup() :
			this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{

		}

		public SmuSecondaryVListSweepSetup(ISetupContext context, SmuDescriptor smuDscr) :
			base(context)
		{
			this.smuDscr = Verify.NotNull(smuDscr);
			// Copies the shared static default so later edits to this list leave Default.Sources
			// untouched.
			this.sources = new double[ Default.Sources.Length ];
			Default.Sources.CopyTo(this.sources, 0);
			this.compliance = Default.Compliance;
			this.powerCompliance = Default.PowerCompliance;
			this.intrinsic = new SmuVStepBiasIntrinsic();
			this.intrinsic.Smu = SecureSmu(this.smuDscr);
			this.bias = null;
		}

		protected SmuSecondaryVListSweepSetup(SmuSecondaryVListSweepSetup x) :
			base(x)
		{
			// The copy gets its own descriptor, list and intrinsic, so changing it does not change
			// the source object.
			this.smuDscr = x.smuDscr.Clone();
			this.sources = new double[ x.sources.Length ];
			x.sources.CopyTo(this.sources, 0);
			this.compliance = x.compliance;
			this.powerCompliance = x.powerCompliance;
			this.intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();
			this.bias = null;
		}

		#endregion

		#region ISmuSecondaryListSweepSetup implementation

		/// <summary>
		/// True exactly when the intrinsic is the pulse-channel kind.
		/// </summary>
		public override bool Pulsed
		{
			get
            {
                return IsPulsed();
            }
			set
            {
                SetPulsed(value);
            }
		}
		
		public override string DatumName
		{
			get
            {
                return SmuDscr.VName;
            }
		}

		/// <summary>
		/// XmlSerializer skips this property; the list is stored through SourcesIO instead.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override QualifiedDoubleTable Sources
		{
			get
            {
                return GetSources();
            }
			set
            {
                SetSources(value);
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
                return this.intrinsic.Traits.GetTypicalICompliances();
            }
		}
		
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
		
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] PowerCompliances
		{
			get
            {
                return this.intrinsic.Traits.GetTypicalPowerCompliances();
            }
		}

		/// <summary>
		/// The number of list points; Step indexes wrap modulo this count.
		/// </summary>
		public override int Count
		{
			get
            {
                return this.sources.Length;
            }
		}

		public double ComplianceLimit
		{
			get
            {
                return this.intrinsic.ComplianceLimit;
            }
		}

		/// <summary>The list as numbers, the form XmlSerializer keeps.</summary>
		public double[] SourcesIO { get { return this.sources; } set { this.Sources = new QualifiedDoubleTable(value, new QualifiedDouble(0.0)); } }

		/// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
		public double ComplianceIO { get { return this.compliance; } set { this.Compliance = new QualifiedDouble(value); } }

		public override Object Clone()
		{
			return new SmuSecondaryVListSweepSetup(this);
		}

		public override void Inspect()
		{
			InspectIntrinsic();
		}
		
		public override void ConfineSourceRange()
		{
			// Confines the voltage range using the list's GetPeak value under the intrinsic's
			// current ranging.
			this.intrinsic.Smu.ConfineVsRange(this.intrinsic.Ranging, GetPeak(this.sources));
		}

		/// <summary>
		/// Adds the voltage datum and then the current datum. If the current name clashes, the
		/// exception is thrown after the voltage datum has already been added.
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
		/// Finds the selection entry by the voltage datum name; returns null when this setup's
		/// voltage is not selected.
		/// </summary>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep)
		{
			Throw.ForNull(selection);

			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index >= 0)
            {
				return CreateDataGenerator(selection[index], sampleCountPerStep);
            }

			return null;
		}

		#endregion

		#region StandaloneSmuSetup implementation

		/// <summary>
		/// The base preset runs first; then the intrinsic's SMU is secured again from the
		/// descriptor.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			Preset();
		}

		#endregion

		#region ISmuSecondaryVListSweepSetup implementation

		/// <summary>
		/// Links a pulse channel only when the intrinsic implements ISmuVPulseIntrinsic and both
		/// setups refer to an equal SMU descriptor; otherwise it returns false and changes nothing.
		/// </summary>
		public bool Associate(SmuVPulseChannelSetup setup)
		{
			Throw.ForNull(setup);

			ISmuVPulseIntrinsic pulseSource = this.intrinsic as ISmuVPulseIntrinsic;

			if (pulseSource == null || setup.SmuDscr.Equals(this.smuDscr) == false)
            {
				return false;
            }

			setup.Associate(pulseSource);
			return true;
		}

		public void Associate(SmuVBiasSetup bias)
		{
			this.bias = bias;
		}

		public override void SetUp()
		{
			InspectIntrinsic();
			// Runs after inspection, so the intrinsic has already been checked at every list
			// value.
			FixUpBias();
		}

		public override void Step(int index)
		{
			// Works on a clone so the qualifier is kept and only the value changes. With three
			// points, index 4 picks sources[1].
			IQualifiedDouble source = (IQualifiedDouble)(this.intrinsic.Source.Clone());

			source.Value = this.sources[ index % this.sources.Length ];

			this.intrinsic.Source = source;
			AdjustIntrinsicCompliance();

			// With a null qualifier the intrinsic is still updated, but nothing is queued.
			if (this.smuDscr.Qualifier is NullSmuQualifier)
            {
                return;
            }

			// Each row of the result belongs to the Context.Cuios queue with the same index; null
			// rows are skipped.
			ICommand[][] commands = this.intrinsic.ToCommands();

			for (int cuido = 0; cuido < commands.Length; ++cuido)
			{
				if (commands[cuido] != null)
				{
					for (int i = 0; i < commands[cuido].Length; ++i)
					{
						this.Context.Cuios[cuido].Enqueue(commands[cuido][i]);
					}
				}
			}
		}

		/// <summary>
		/// Only the pulse-channel intrinsic uses outputOrder. For input 2 it builds commands with 2
		/// and returns 3; any other intrinsic returns the input unchanged.
		/// </summary>
		public override int Step(int index, int outputOrder)
		{
			IQualifiedDouble source = (IQualifiedDouble)(this.intrinsic.Source.Clone());

			source.Value = this.sources[ index % this.sources.Length ];

			this.intrinsic.Source = source;
			AdjustIntrinsicCompliance();

			ICommand[][] commands;
			
			SmuVPulseChannelBiasIntrinsic pulseChannelBias = this.intrinsic as SmuVPulseChannelBiasIntrinsic;

			if (pulseChannelBias != null)
			{
				commands = pulseChannelBias.ToCommands(outputOrder++);
			}
			else
			{
				commands = this.intrinsic.ToCommands();
			}

			if ((this.smuDscr.Qualifier is NullSmuQualifier) == false)
			{
				for (int cuido = 0; cuido < commands.Length; ++cuido)
				{
					if (commands[cuido] != null)
					{
						for (int i = 0; i < commands[cuido].Length; ++i)
						{
							this.Context.Cuios[cuido].Enqueue(commands[cuido][i]);
						}
					}
				}
			}

			return outputOrder;
		}

		#endregion

		#region Privates

		private void Preset()
		{
			this.intrinsic.Smu = SecureSmu(this.smuDscr);
		}

		/// <summary>
		/// Swallowing SetupException keeps SetSources from failing when the peak itself is refused;
		/// the list is already stored by then.
		/// </summary>
		private void MaximizeIntrinsicSource()
		{
			try
			{
				IQualifiedDouble source = (IQualifiedDouble)(this.intrinsic.Source.Clone());
				source.Value = GetPeak(this.sources);
				this.intrinsic.Source = source;
			}
			catch (SetupException)
			{
			}
		}

		private bool IsPulsed()
		{
			return (this.intrinsic is SmuVPulseChannelBiasIntrinsic);
		}

		private void SetPulsed(bool pulsed)
		{
			// Do not convert pulsed setting to a list setting because there
			// is no "channel" which provides a list source.

			if (pulsed)
			{
				if ((this.intrinsic is SmuVPulseChannelBiasIntrinsic) == false)
                {
				    // The new intrinsic is built from the current one, which is then replaced.
				    this.intrinsic = new SmuVPulseChannelBiasIntrinsic(this.intrinsic);
                }
			}
			else
			{
				if (this.intrinsic is SmuVPulseChannelBiasIntrinsic)
                {
				    this.intrinsic = new SmuVStepBiasIntrinsic(this.intrinsic);
                }
			}
		}

		protected override SmuDescriptor GetSmuDscr()
		{
			return this.smuDscr;
		}

		protected override void SetSmuDscr(SmuDescriptor value)
		{
			// Stores the descriptor first, then secures the intrinsic's SMU from the new value.
			this.intrinsic.Smu = SecureSmu(this.smuDscr = value);
		}
		
		/// <summary>
		/// The table holds a copy of the list, qualified for auto ranging or with the fixed range's
		/// resolution.
		/// </summary>
		private QualifiedDoubleTable GetSources()
		{
			return new QualifiedDoubleTable(
				Clone(this.sources),
				GetSourceQualifier()
			);
		}

		/// <summary>
		/// A null value restores the default list. Otherwise Depth must lie from 1 to MaxCount
		/// (Depth 0 throws), and only row 0 is used.
		/// </summary>
		private void SetSources(QualifiedDoubleTable value)
		{
			double[] source = Default.Sources;

			if (value != null)
			{
				if (value.Depth < 1 || MaxCount < value.Depth)
                {
					throw new IvListSweepSecondaryListLengthOutOfRangeException(value.Depth, 1, MaxCount);
                }

				source = value[0];
			}

			this.sources = VerifySource(Clone(source));
			MaximizeIntrinsicSource();
		}

		/// <summary>
		/// Returns the intrinsic's Source object with its value set to the first list entry, for
		/// the bias setup.
		/// </summary>
		private IQualifiedDouble GetStart()
		{
			IQualifiedDouble start = this.intrinsic.Source;
			start.Value = this.sources[0];
			return start;
		}

		/// <summary>
		/// The qualifier comes from the intrinsic's compliance and the number from the stored
		/// field.
		/// </summary>
		private IQualifiedDouble GetCompliance()
		{
			IQualifiedDouble compliance = (IQualifiedDouble)(this.intrinsic.Compliance.Clone());
			compliance.Value = this.compliance;
			return compliance;
		}

		private void SetCompliance(IQualifiedDouble value)
		{
			// The intrinsic's setter runs first, so if it throws, the stored compliance is left as
			// it was.
			this.compliance = (this.intrinsic.Compliance = value).Value;
		}

		private IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp(this.intrinsic.Smu, this.powerCompliance);
		}

		private void SetPowerCompliance(IQualifiedDouble value)
		{
			this.powerCompliance = 0.0;
		}
		
		private IQualifiedDouble GetSourceQualifier()
		{
			if (this.intrinsic.Ranging is SmuVsAutoRanging)
			{
				// Under auto ranging, the qualifier comes from the traits' auto-ranging voltage
				// value instead of a fixed range.
				return this.intrinsic.Traits.CreateAutoRangingVsValue(0.0);
            }

			return CreateQualifiedDouble(0.0, GetSourceRange().Resolution);
		}

		/// <summary>
		/// The range must cover the list peak and, when pulsed, the pulse base magnitude. On any
		/// exception it falls back to auto ranging at the largest voltage the traits allow for 0.0.
		/// </summary>
		private SmuVsRange GetSourceRange()
		{
			try
			{
				double max = GetPeak(this.sources);

				SmuVPulseChannelBiasIntrinsic pulseChannelBias = this.intrinsic as SmuVPulseChannelBiasIntrinsic;

				if (pulseChannelBias != null)
                {
					max = Math.Max(max, Math.Abs(pulseChannelBias.PulseBase.Value));
                }

				return this.intrinsic.Traits.GetVsRange(this.intrinsic.Ranging, max);
			}
			catch
			{
				return this.intrinsic.Traits.GetVsRange(
					SmuVsRanging.VsAuto,
					this.intrinsic.Traits.GetMaxVsFor(0.0)
				);
			}
		}

		/// <summary>
		/// Assigns each value to a clone's Source, so any check in that setter covers every value
		/// while the live intrinsic stays unchanged.
		/// </summary>
		private double[] VerifySource(double[] source)
		{
			SmuVBiasIntrinsic intrinsic = (SmuVBiasIntrinsic)this.intrinsic.Clone();
			IQualifiedDouble qualifedSource = (IQualifiedDouble)(this.intrinsic.Source.Clone());

			for (int i = 0; i < source.Length; ++i)
			{
				qualifedSource.Value = source[i];
				intrinsic.Source = qualifedSource;
			}

			return source;
		}

		private DatumDescriptor CreateVSrcDatum()
		{
			return new DatumDescriptor(
				this.DatumName,
				null,
				PhysicalUnit.Voltage,
				CreateRange(this.sources)
			);
		}

		private DatumDescriptor CreateICmpDatum()
		{
			QualifiedDoubleRange range = new QualifiedDoubleRange();
			// Makes a symmetric range: a compliance of 0.0001 gives -0.0001 to 0.0001.
			double node = Math.Abs(this.compliance);
			
			range.MinValue.Value = -1.0 * node;
			range.MaxValue.Value = node;

			return new DatumDescriptor(
				this.SmuDscr.IName,
				null,
				PhysicalUnit.Current,
				range
			);
		}

		/// <summary>
		/// The generator gets the live list array, not a copy.
		/// </summary>
		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
		{
			return new SmuVListStepDataGenerator(
				datum,
				this.intrinsic.Smu.Traits,
				this.intrinsic.Ranging,
				this.sources,
				sampleCountPerStep
			);
		}

		/// <summary>
		/// Sets and inspects each list value with the stored compliance, leaving the intrinsic at
		/// the last value. Min and max mark the port as high-voltage when either magnitude exceeds
		/// HIGH_VOLTAGE; for {-50, 10} the -50 is what is checked.
		/// </summary>
		private void InspectIntrinsic()
		{
			IQualifiedDouble source = GetSourceQualifier();
			double min = double.MaxValue;
			double max = double.MinValue;

			for (int i = 0; i < this.sources.Length; ++i)
			{
				source.Value = this.sources[i];
				this.intrinsic.Source = source;
				AdjustIntrinsicCompliance();
				this.intrinsic.Inspect();

				if (max < source.Value)
                {
					max = source.Value;
                }

				if (min > source.Value)
                {
					min = source.Value;
                }
			}

			this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), Math.Abs(min) > HIGH_VOLTAGE || Math.Abs(max) > HIGH_VOLTAGE);
		}

		private void AdjustIntrinsicCompliance()
		{
			// Recombines the stored compliance value with the intrinsic's current qualifier.
			this.intrinsic.Compliance = GetCompliance();
		}

		/// <summary>
		/// Applies only when a bias setup has been associated: the bias then holds the first list
		/// voltage with the stored compliance.
		/// </summary>
		private void FixUpBias()
		{
			if (this.bias == null)
            {
				return;
            }

			this.bias.Source = GetStart();
			this.bias.Compliance = GetCompliance();
		}

		#endregion

		#region Default

		/// <summary>
		/// Starting values for new setups; Sources is a shared array, so constructors copy it and
		/// never keep it.
		/// </summary>
		public class Default
		{
			public const double Compliance = 0.0001;
			public const double PowerCompliance = 0.0;
			public static readonly double[] Sources = { 0.0 };
		}

		#endregion
	}

	#endregion
}
