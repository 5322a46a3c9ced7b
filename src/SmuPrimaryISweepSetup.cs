using System;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Primary current staircase sweep of one SMU, with an optional synchronous current sweep on a
	/// second SMU. Both live in one current sweep intrinsic, whose kind follows PrimaryPulsed and
	/// SynchronousPulsed.
	/// </summary>
	public class SmuPrimaryISweepSetup : SmuPrimarySweepSetup
	{
		#region Representation

		private SmuDescriptor smuDscr;
		private SmuISweepIntrinsic intrinsic;
		private SmuSynchronousISweepSetup synchronous;

		/// <summary>
		/// Creates a linear single sweep of the SMU the descriptor names, with the intrinsic's
		/// defaults and a disabled synchronous sweep.
		/// </summary>
		public SmuPrimaryISweepSetup(ISetupContext context, SmuDescriptor smuDscr) :
			base(context)
		{
			this.smuDscr = Verify.NotNull(smuDscr);
			this.intrinsic = new SmuIStaircaseSweepIntrinsic(SecureSmu(this.smuDscr));
			this.synchronous = new SmuSynchronousISweepSetup(context);
			this.synchronous.Bind(this.intrinsic);
		}

		/// <summary>
		/// Copy constructor: the descriptor, intrinsic and synchronous sweep are copied, and the
		/// copied synchronous sweep is bound to the copied intrinsic. The associated bias is not
		/// carried over.
		/// </summary>
		protected SmuPrimaryISweepSetup(SmuPrimaryISweepSetup x) :
			base(x)
		{
			this.smuDscr = x.smuDscr.Clone();
			this.intrinsic = (SmuISweepIntrinsic)x.intrinsic.Clone();
			this.synchronous = (SmuSynchronousISweepSetup)x.synchronous.Clone();
			this.synchronous.Bind(this.intrinsic);
		}

		/// <summary>
		/// Creates a sweep of a virtual SMU, for XmlSerializer.
		/// </summary>
		public SmuPrimaryISweepSetup() :
			this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		/// <summary>
		/// The intrinsic holding the locus, scale, points and the primary and synchronous values,
		/// for XmlSerializer; the setter stores a clone and binds the synchronous sweep to it.
		/// </summary>
		[System.Xml.Serialization.XmlElement(typeof(SmuIStaircaseSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuPrimIPulseSweepIntrinsic)), System.Xml.Serialization.XmlElement(typeof(SmuSyncIPulseSweepIntrinsic))]
		public SmuISweepIntrinsic IntrinsicIO
		{
			get { return this.intrinsic; }
			set
			{
				this.intrinsic = (SmuISweepIntrinsic)Verify.NotNull(value).Clone();
				this.synchronous.Bind(this.intrinsic);
			}
		}

		/// <summary>
		/// The synchronous SMU and whether it is on, for XmlSerializer; the setter stores a clone
		/// bound to the intrinsic.
		/// </summary>
		public SmuSynchronousISweepSetup SynchronousIO
		{
			get { return this.synchronous; }
			set
			{
				this.synchronous = (SmuSynchronousISweepSetup)Verify.NotNull(value).Clone();
				this.synchronous.Bind(this.intrinsic);
			}
		}

		#endregion

		#region SmuPrimarySweepSetup implementation

		/// <summary>
		/// True when the primary SMU outputs each step as a pulse.
		/// </summary>
		public override bool PrimaryPulsed
		{
			get
			{
				return (this.intrinsic is SmuPrimIPulseSweepIntrinsic);
			}
			set
			{
				SetPrimaryPulsed(value);
			}
		}

		/// <summary>
		/// True when the synchronous SMU outputs each step as a pulse; the primary and the
		/// synchronous sweep cannot both be pulsed.
		/// </summary>
		public override bool SynchronousPulsed
		{
			get
			{
				return (this.intrinsic is SmuSyncIPulseSweepIntrinsic);
			}
			set
			{
				SetSynchronousPulsed(value);
			}
		}

		/// <summary>
		/// The name of the current datum of the SMU.
		/// </summary>
		public override string DatumName
		{
			get
			{
				return SmuDscr.IName;
			}
		}

		/// <summary>
		/// Single or double sweep.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IDescriptor Locus
		{
			get
			{
				return this.intrinsic.Locus;
			}
			set
			{
				this.intrinsic.Locus = value;
			}
		}

		/// <summary>
		/// The loci that can be set.
		/// </summary>
		public override IDescriptorSet Loci
		{
			get
			{
				return this.intrinsic.Loci;
			}
		}

		/// <summary>
		/// Linear or logarithmic series; anything else selects the linear series.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IDescriptor Scale
		{
			get
			{
				return this.intrinsic.Scale;
			}
			set
			{
				this.intrinsic.Scale = value as Series;
			}
		}

		/// <summary>
		/// The scales that can be set.
		/// </summary>
		public override IDescriptorSet Scales
		{
			get
			{
				return this.intrinsic.Scales;
			}
		}

		/// <summary>
		/// The first value of the sweep, checked against the SMU when set.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Start
		{
			get
			{
				return GetPrim().Start;
			}
			set
			{
				GetPrim().Start = value;
			}
		}

		/// <summary>
		/// Typical start values of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] Starts
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalISources();
			}
		}

		/// <summary>
		/// The last value of the sweep, checked against the SMU when set.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Stop
		{
			get
			{
				return GetPrim().Stop;
			}
			set
			{
				GetPrim().Stop = value;
			}
		}

		/// <summary>
		/// Typical stop values of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] Stops
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalISources();
			}
		}

		/// <summary>
		/// The current increment of a linear sweep, (Stop - Start) / (points - 1); setting it
		/// sets the number of points that increment gives. A logarithmic or single-point sweep
		/// reports an invalid increment and ignores the setting.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble StepWidth
		{
			get
			{
				IQualifiedDouble start = GetPrim().Start;
				double stop = GetPrim().Stop.Value;
				int step = this.intrinsic.Step;

				if (!(this.intrinsic.Scale is LinearSeries) || step < 2)
				{
					return SetupIntrinsic.CreateQualifiedDouble(0.0, start.Resolution, false);
				}

				return SetupIntrinsic.CreateQualifiedDouble((stop - start.Value) / (step - 1), start.Resolution);
			}
			set
			{
				if (value == null || !(this.intrinsic.Scale is LinearSeries))
				{
					return;
				}

				this.intrinsic.Step = CalcStepCount(GetPrim().Start.Value, GetPrim().Stop.Value, value.Value);
			}
		}

		/// <summary>
		/// Typical increments of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] StepWidths
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalISources();
			}
		}

		/// <summary>
		/// The number of points per sweep; derived from Start and Stop, and marked invalid, on a
		/// logarithmic scale.
		/// </summary>
		public override IQualifiedDouble StepCount
		{
			get
			{
				if (this.intrinsic.Scale is ExponentialSeries)
				{
					return new IntegralQualifiedDouble(this.intrinsic.Step, new InvalidValidityQualifier());
				}

				return new IntegralQualifiedDouble(this.intrinsic.Step);
			}
		}

		/// <summary>
		/// The number of measured points, twice the steps for a double sweep.
		/// </summary>
		public override int SampleCount
		{
			get
			{
				return this.intrinsic.SampleCount;
			}
		}

		/// <summary>
		/// The compliance of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble Compliance
		{
			get
			{
				return GetPrim().Compliance;
			}
			set
			{
				GetPrim().Compliance = value;
			}
		}

		/// <summary>
		/// Typical compliances of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] Compliances
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalVCompliances();
			}
		}

		/// <summary>
		/// The power compliance of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble PowerCompliance
		{
			get
			{
				return GetPrim().PowerCompliance;
			}
			set
			{
				GetPrim().PowerCompliance = value;
			}
		}

		/// <summary>
		/// Typical power compliances of the SMU.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override IQualifiedDouble[] PowerCompliances
		{
			get
			{
				return this.intrinsic.PrimTraits.GetTypicalPowerCompliances();
			}
		}

		/// <summary>
		/// The synchronous sweep, disabled until enabled.
		/// </summary>
		public override SmuSynchronousSweepSetup Synchronous
		{
			get
			{
				return this.synchronous;
			}
		}

		/// <summary>
		/// Takes the synchronous SMU out of the sweep.
		/// </summary>
		public override void ClearSynchronous()
		{
			this.synchronous.Enabled = false;
		}

		/// <summary>
		/// Checks the primary and, when it has a channel, the synchronous sweep.
		/// </summary>
		public override void Inspect()
		{
			this.intrinsic.Inspect();
		}

		/// <summary>
		/// The current datum is added before the voltage datum; a name already present throws.
		/// </summary>
		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			QualifiedDoubleRange iRange = new QualifiedDoubleRange();
			// The range runs from start to stop as given, so a falling sweep gives a minimum above
			// the maximum.
			iRange.MinValue.Value = this.Start.Value;
			iRange.MaxValue.Value = this.Stop.Value;

			DatumDescriptor iSrc = new DatumDescriptor(this.DatumName, null, PhysicalUnit.Current, iRange);

			if (collection.IndexOf(iSrc) >= 0)
			{
				throw new DuplicateDataNameException(iSrc.Name);
			}

			collection.Add(iSrc);

			QualifiedDoubleRange vRange = new QualifiedDoubleRange();
			double limit = Math.Abs(this.Compliance.Value);
			vRange.MinValue.Value = -1.0 * limit;
			vRange.MaxValue.Value = limit;

			DatumDescriptor vCmp = new DatumDescriptor(this.SmuDscr.VName, null, PhysicalUnit.Voltage, vRange);

			if (collection.IndexOf(vCmp) >= 0)
			{
				throw new DuplicateDataNameException(vCmp.Name);
			}

			collection.Add(vCmp);
		}

		/// <summary>
		/// Returns a generator of the sweep currents point by point, or null when the selection
		/// does not contain this channel's current datum.
		/// </summary>
		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);

			int index = selection.IndexOf(new DatumDescriptor(this.DatumName));

			if (index < 0)
			{
				return null;
			}

			ISmuPrimISweepIntrinsic prim = GetPrim();
			SweepMode mode = this.intrinsic.Mode;

			// With fewer than two points the output is a constant at the start value.
			if (this.intrinsic.Step < 2)
			{
				return new SmuIBiasDataGenerator(selection[index], this.intrinsic.PrimTraits, prim.Ranging, prim.Start.Value);
			}

			return new SmuISweepDataGenerator(
				selection[index],
				this.intrinsic.PrimTraits,
				prim.Ranging,
				mode is LogSweepMode,
				mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode,
				prim.Start.Value,
				prim.Stop.Value,
				this.intrinsic.Step);
		}

		#endregion

		#region Setup implementation

		/// <summary>
		/// Re-resolves both SMUs in the context.
		/// </summary>
		/// <summary>
		/// Presets both sweeps with the context as well.
		/// </summary>
		public override void Preset(ISetupContext context)
		{
			base.Preset(context);
			this.intrinsic.PrimSmu = SecureSmu(this.smuDscr);
			this.synchronous.Preset(Context);
		}

		/// <summary>
		/// Gives the associated bias its hold value, then writes the sweep commands of both SMUs,
		/// each to the frame that holds it. Nothing is written unless the inspection passes.
		/// </summary>
		public override void SetUp()
		{
			FixUpBias();

			ICommand[][] commands = this.intrinsic.Inspect().ToCommands();

			for (int i = 0; i < commands.Length; i++)
			{
				if (commands[i] != null)
				{
					for (int j = 0; j < commands[i].Length; j++)
					{
						Context.Cuios[i].Write(commands[i][j]);
					}
				}
			}

			UpdateHighVoltagePort(new ChannelUnitPort(this.intrinsic.PrimSmu), Math.Abs(this.Compliance.Value) > HIGH_VOLTAGE);

			if (this.synchronous.Enabled)
			{
				this.synchronous.Preset(Context);
				this.synchronous.SetUp();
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
			return new SmuPrimaryISweepSetup(this);
		}

		#endregion


		#region Privates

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
			this.intrinsic.PrimSmu = SecureSmu(this.smuDscr = value);
		}

		/// <summary>
		/// The pulse base when the primary is pulsed, else the start current.
		/// </summary>
		protected override IQualifiedDouble GetHoldBias()
		{
			SmuPrimIPulseSweepIntrinsic pulse = this.intrinsic as SmuPrimIPulseSweepIntrinsic;

			if (pulse != null)
			{
				return pulse.PulseBase;
			}

			return this.Start;
		}

		private ISmuPrimISweepIntrinsic GetPrim()
		{
			return this.intrinsic;
		}

		/// <summary>
		/// Switching wraps the existing intrinsic in the other kind, so the values it carries pass
		/// through; turning it off only reverts a pulsed primary.
		/// </summary>
		private void SetPrimaryPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuPrimIPulseSweepIntrinsic))
				{
					SetIntrinsic(new SmuPrimIPulseSweepIntrinsic(this.intrinsic));
				}
			}
			else
			{
				if (this.intrinsic is SmuPrimIPulseSweepIntrinsic)
				{
					SetIntrinsic(new SmuIStaircaseSweepIntrinsic(this.intrinsic));
				}
			}
		}

		private void SetSynchronousPulsed(bool pulsed)
		{
			if (pulsed)
			{
				if (!(this.intrinsic is SmuSyncIPulseSweepIntrinsic))
				{
					SetIntrinsic(new SmuSyncIPulseSweepIntrinsic(this.intrinsic));
				}
			}
			else
			{
				if (this.intrinsic is SmuSyncIPulseSweepIntrinsic)
				{
					SetIntrinsic(new SmuIStaircaseSweepIntrinsic(this.intrinsic));
				}
			}
		}

		/// <summary>
		/// Replaces the intrinsic and binds the synchronous sweep to the new one.
		/// </summary>
		private void SetIntrinsic(SmuISweepIntrinsic intrinsic)
		{
			this.intrinsic = intrinsic;
			this.synchronous.Bind(intrinsic);
		}

		/// <summary>
		/// The number of points whose increment is closest to the given one, for example 11 for a
		/// sweep from 0 A to 1 mA in 0.1 mA steps. A zero increment gives a single point.
		/// </summary>
		private static int CalcStepCount(double start, double stop, double stepWidth)
		{
			if (stepWidth == 0.0)
			{
				return 1;
			}

			double count = Math.Round(Math.Abs((stop - start) / stepWidth)) + 1;

			// The intrinsic clips the count to its range; this only keeps the cast in range.
			return (count < int.MaxValue) ? (int)count : int.MaxValue;
		}

		#endregion
	}
}
