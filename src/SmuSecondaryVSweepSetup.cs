using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	#region SmuSecondaryVSweepSetup

	/// <summary>
	/// Secondary voltage sweep of one SMU: a linear staircase of Count voltages from Start in
	/// StepWidth increments, output one step at a time (Step) around each primary sweep.
	/// </summary>
	public class SmuSecondaryVSweepSetup : SmuSecondarySweepSetup, ISmuSecondaryVSweepSetup
	{
		#region Representation

		private SmuDescriptor smuDscr;
		private double start;
		private double stepWidth;
		private int count;
		private double compliance;
		private double powerCompliance;
		private SmuVBiasIntrinsic intrinsic;

		/// <summary>
		/// Creates a sweep of the SMU the descriptor names, with the default values.
		/// </summary>
		public SmuSecondaryVSweepSetup(ISetupContext context, SmuDescriptor smuDscr) :
			base(context)
		{
			this.smuDscr = Verify.NotNull(smuDscr);
			this.start = Default.Start;
			this.stepWidth = Default.StepWidth;
			this.count = Default.Count;
			this.compliance = Default.Compliance;
			this.powerCompliance = Default.PowerCompliance;
			this.intrinsic = new SmuVStepBiasIntrinsic();
			this.intrinsic.Smu = SecureSmu(this.smuDscr);
		}

		/// <summary>
		/// Copy constructor: the values, descriptor and intrinsic are copied, but the associated
		/// bias is not carried over.
		/// </summary>
		protected SmuSecondaryVSweepSetup(SmuSecondaryVSweepSetup x) :
			base(x)
		{
			this.smuDscr = x.smuDscr.Clone();
			this.start = x.start;
			this.stepWidth = x.stepWidth;
			this.count = x.count;
			this.compliance = x.compliance;
			this.powerCompliance = x.powerCompliance;
			this.intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();
		}

		/// <summary>
		/// Creates a sweep of a virtual SMU with the default values, for XmlSerializer.
		/// </summary>
		public SmuSecondaryVSweepSetup() :
			this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>The first value as a number, the form XmlSerializer keeps; checked at SetUp.</summary>
		public double StartIO { get { return this.start; } set { this.start = value; } }

		/// <summary>The increment as a number, the form XmlSerializer keeps; checked at SetUp.</summary>
		public double StepWidthIO { get { return this.stepWidth; } set { this.stepWidth = value; } }

		/// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
		public double ComplianceIO { get { return this.compliance; } set { this.Compliance = new QualifiedDouble(value); } }

		#endregion

		#region ISmuSecondarySweepSetup implementation

		/// <summary>
		/// True when each step is output as a single-channel pulse.
		/// </summary>
		public override bool Pulsed
		{
			get
			{
				return (this.intrinsic is SmuVPulseBiasIntrinsic);
			}
			set
			{
				SetPulsed(value);
			}
		}

		/// <summary>
		/// True when each step is output as a pulse of a multi-channel pulse measurement.
		/// </summary>
		public override bool MultiChannelPulsed
		{
			get
			{
				return (this.intrinsic is SmuVPulseChannelBiasIntrinsic);
			}
			set
			{
				SetMultiChannelPulsed(value);
			}
		}

		/// <summary>
		/// The name of the voltage datum of the SMU.
		/// </summary>
		public override string DatumName
		{
			get
			{
				return SmuDscr.VName;
			}
		}

		/// <summary>
		/// The first voltage; a null value restores the default, a voltage the SMU cannot output
		/// throws and leaves the sweep unchanged.
		/// </summary>
		/// <summary>
		/// The first value of the sweep, checked against the SMU when set.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Start
		{
			get
			{
				return CreateSourceValue(this.start);
			}
			set
			{
				double start = (value == null) ? Default.Start : value.Value;
				VerifySource(start, CalcStop(start, this.stepWidth, this.count));
				this.start = start;
			}
		}

		/// <summary>
		/// Typical start voltages of the SMU.
		/// </summary>
		/// <summary>
		/// Typical start values of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] Starts
		{
			get
			{
				return this.intrinsic.Traits.GetTypicalVSources();
			}
		}

		/// <summary>
		/// The last voltage, derived from Start, StepWidth and Count.
		/// </summary>
		/// <summary>
		/// The last value of the sweep, checked against the SMU when set.
		/// </summary>
		public override IQualifiedDouble Stop
		{
			get
			{
				return CreateSourceValue(CalcStop(this.start, this.stepWidth, this.count));
			}
		}

		/// <summary>
		/// The voltage increment per step; a null value restores the default, an increment that
		/// takes the last voltage out of the SMU's reach throws and leaves the sweep unchanged.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble StepWidth
		{
			get
			{
				return CreateSourceValue(this.stepWidth);
			}
			set
			{
				double stepWidth = (value == null) ? Default.StepWidth : value.Value;
				VerifySource(this.start, CalcStop(this.start, stepWidth, this.count));
				this.stepWidth = stepWidth;
			}
		}

		/// <summary>
		/// Typical voltage increments of the SMU.
		/// </summary>
		/// <summary>
		/// Typical increments of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] StepWidths
		{
			get
			{
				return this.intrinsic.Traits.GetTypicalVSources();
			}
		}

		/// <summary>
		/// The number of steps, clipped to 1 through MaxCount; a count that takes the last
		/// voltage out of the SMU's reach throws and leaves the sweep unchanged.
		/// </summary>
		public override int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				int count = ClipCount(value);
				VerifySource(this.start, CalcStop(this.start, this.stepWidth, count));
				this.count = count;
			}
		}

		/// <summary>
		/// The current compliance, checked by the intrinsic when set.
		/// </summary>
		/// <summary>
		/// The compliance of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Compliance
		{
			get
			{
				return GetCompliance();
			}
			set
			{
				this.compliance = (this.intrinsic.Compliance = value).Value;
			}
		}

		/// <summary>
		/// Typical current compliances of the SMU.
		/// </summary>
		/// <summary>
		/// Typical compliances of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] Compliances
		{
			get
			{
				return this.intrinsic.Traits.GetTypicalICompliances();
			}
		}

		/// <summary>
		/// The power compliance; the SMU has none, so any value assigned stores 0 (off).
		/// </summary>
		/// <summary>
		/// The power compliance of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble PowerCompliance
		{
			get
			{
				return SetupIntrinsic.CreatePwrCmp(this.intrinsic.Smu, this.powerCompliance);
			}
			set
			{
				this.powerCompliance = 0.0;
			}
		}

		/// <summary>
		/// Typical power compliances of the SMU.
		/// </summary>
		/// <summary>
		/// Typical power compliances of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] PowerCompliances
		{
			get
			{
				return this.intrinsic.Traits.GetTypicalPowerCompliances();
			}
		}

		/// <summary>
		/// Creates a copy that is not associated with any bias.
		/// </summary>
		/// <summary>
		/// Creates a deep copy.
		/// </summary>
		public override object Clone()
		{
			return new SmuSecondaryVSweepSetup(this);
		}

		/// <summary>
		/// Checks every step voltage with the compliance through the intrinsic.
		/// </summary>
		public override void Inspect()
		{
			InspectIntrinsic();
		}

		/// <summary>
		/// Confines the source range of the SMU to the larger of the first and last voltage.
		/// </summary>
		public override void ConfineSourceRange()
		{
			this.intrinsic.Smu.ConfineVsRange(this.intrinsic.Ranging, GetPeak());
		}

		/// <summary>
		/// The voltage datum is added before the current datum; a name already present throws.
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
		/// Returns a generator that repeats each step voltage for sampleCountPerStep samples, or
		/// null when the selection does not contain this channel's voltage datum.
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

		/// <summary>
		/// Outputs the step voltage of the index: the index wraps modulo Count, so a run of
		/// secondary sweeps can pass a running number. The commands are queued per frame.
		/// </summary>
		public override void Step(int index)
		{
			IQualifiedDouble source = (IQualifiedDouble)(this.intrinsic.Source.Clone());

			source.Value = GetStepValue(index % this.count);

			this.intrinsic.Source = source;
			AdjustIntrinsicCompliance();

			// A channel with a null qualifier still tracks the current step value but queues no
			// commands.
			if (this.smuDscr.Qualifier is NullSmuQualifier)
			{
				return;
			}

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

		#endregion

		#region Setup implementation

		/// <summary>
		/// Re-resolves the SMU in the context.
		/// </summary>
		/// <summary>
		/// Presets both sweeps with the context as well.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			this.intrinsic.Smu = SecureSmu(this.smuDscr);
		}

		/// <summary>
		/// Checks every step, then gives the associated bias the first voltage as its hold value.
		/// </summary>
		public override void SetUp()
		{
			InspectIntrinsic();
			FixUpBias();
		}

		#endregion

		#region ISmuSecondaryVSweepSetup implementation

		#endregion

		#region Privates

		/// <summary>
		/// The hold value of the associated bias: the pulse base when pulsed, else the first
		/// voltage.
		/// </summary>
		protected override IQualifiedDouble GetHoldBias()
		{
			ISmuVPulseIntrinsic pulse = this.intrinsic as ISmuVPulseIntrinsic;

			if (pulse != null)
			{
				return pulse.PulseBase;
			}

			return CreateSourceValue(this.start);
		}

		/// <summary>
		/// The SMU of the sweep.
		/// </summary>
		protected override SmuDescriptor GetSmuDscr()
		{
			return this.smuDscr;
		}

		/// <summary>
		/// Binds the sweep to the SMU the descriptor names.
		/// </summary>
		protected override void SetSmuDscr(SmuDescriptor value)
		{
			this.intrinsic.Smu = SecureSmu(this.smuDscr = value);
		}

		/// <summary>
		/// Switching wraps the existing intrinsic in the other kind, so the source, compliance and
		/// ranging it carries pass through.
		/// </summary>
		private void SetPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if ((this.intrinsic is SmuVPulseBiasIntrinsic) == false)
				{
					this.intrinsic = new SmuVPulseBiasIntrinsic(this.intrinsic);
				}
			}
			else
			{
				if (this.intrinsic is SmuVPulseBiasIntrinsic)
				{
					this.intrinsic = new SmuVStepBiasIntrinsic(this.intrinsic);
				}
			}
		}

		private void SetMultiChannelPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if ((this.intrinsic is SmuVPulseChannelBiasIntrinsic) == false)
				{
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

		/// <summary>
		/// The voltage of the step index: Start plus index times StepWidth.
		/// </summary>
		private double GetStepValue(int index)
		{
			return this.start + this.stepWidth * index;
		}

		/// <summary>
		/// The larger magnitude of the first and last voltage.
		/// </summary>
		private double GetPeak()
		{
			return Math.Max(Math.Abs(this.start), Math.Abs(CalcStop(this.start, this.stepWidth, this.count)));
		}

		/// <summary>
		/// Qualifies a voltage with the resolution of the source range the sweep needs.
		/// </summary>
		private IQualifiedDouble CreateSourceValue(double value)
		{
			if (this.intrinsic.Ranging is SmuVsAutoRanging)
			{
				return this.intrinsic.Traits.CreateAutoRangingVsValue(value);
			}

			return SetupIntrinsic.CreateQualifiedDouble(value, GetSourceRange().Resolution);
		}

		/// <summary>
		/// The range must cover the sweep peak and, when pulsed, the absolute pulse base. If
		/// anything fails, this falls back to the auto range sized for 0 V.
		/// </summary>
		private SmuVsRange GetSourceRange()
		{
			try
			{
				double max = GetPeak();

				ISmuVPulseIntrinsic pulse = this.intrinsic as ISmuVPulseIntrinsic;

				if (pulse != null)
				{
					max = Math.Max(max, Math.Abs(pulse.PulseBase.Value));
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
		/// Both ends are checked by assigning them to a cloned intrinsic, so an out-of-range
		/// voltage throws without touching the live intrinsic.
		/// </summary>
		private void VerifySource(double first, double last)
		{
			SmuVBiasIntrinsic intrinsic = (SmuVBiasIntrinsic)this.intrinsic.Clone();
			IQualifiedDouble source = (IQualifiedDouble)(this.intrinsic.Source.Clone());

			source.Value = first;
			intrinsic.Source = source;
			source.Value = last;
			intrinsic.Source = source;
		}

		private IQualifiedDouble GetCompliance()
		{
			IQualifiedDouble compliance = (IQualifiedDouble)(this.intrinsic.Compliance.Clone());
			compliance.Value = this.compliance;
			return compliance;
		}

		private DatumDescriptor CreateVSrcDatum()
		{
			double stop = CalcStop(this.start, this.stepWidth, this.count);

			return new DatumDescriptor(
				this.DatumName,
				null,
				PhysicalUnit.Voltage,
				new QualifiedDoubleRange(
					new QualifiedDouble(Math.Min(this.start, stop)),
					new QualifiedDouble(Math.Max(this.start, stop)))
			);
		}

		/// <summary>
		/// The current datum is symmetric about zero; a compliance of 1e-4 gives the range -1e-4 to
		/// 1e-4.
		/// </summary>
		private DatumDescriptor CreateICmpDatum()
		{
			QualifiedDoubleRange range = new QualifiedDoubleRange();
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
		/// A single step gives a constant generator, since the step generator needs two points.
		/// </summary>
		private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum, int sampleCountPerStep)
		{
			if (this.count < 2)
			{
				return new SmuVBiasDataGenerator(datum, this.intrinsic.Smu.Traits, this.intrinsic.Ranging, this.start);
			}

			return new SmuVStepDataGenerator(
				datum,
				this.intrinsic.Smu.Traits,
				this.intrinsic.Ranging,
				this.start,
				CalcStop(this.start, this.stepWidth, this.count),
				this.count,
				sampleCountPerStep
			);
		}

		/// <summary>
		/// Every step is inspected with the compliance reapplied; the intrinsic is left at the
		/// last step. The high-voltage port flag is raised when a step exceeds 42 V.
		/// </summary>
		private void InspectIntrinsic()
		{
			IQualifiedDouble source = CreateSourceValue(this.start);

			for (int i = 0; i < this.count; ++i)
			{
				source.Value = GetStepValue(i);
				this.intrinsic.Source = source;
				AdjustIntrinsicCompliance();
				this.intrinsic.Inspect();
			}

			this.UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.Smu), GetPeak() > HIGH_VOLTAGE);
		}

		private void AdjustIntrinsicCompliance()
		{
			this.intrinsic.Compliance = GetCompliance();
		}

		#endregion

		#region Default

		/// <summary>
		/// Default values of a new sweep.
		/// </summary>
		public new class Default : SmuSecondarySweepSetup.Default
		{
			/// <summary>
			/// The first value.
			/// </summary>
			public const double Start = 0.0;
			/// <summary>
			/// The increment per step.
			/// </summary>
			public const double StepWidth = 0.1;
			/// <summary>
			/// The compliance.
			/// </summary>
			public const double Compliance = 0.0001;
			/// <summary>
			/// The power compliance (off).
			/// </summary>
			public const double PowerCompliance = 0.0;
		}

		#endregion
	}

	#endregion
}
