/*
 * Models a voltage bias on one SMU. SmuVBiasSetup holds one SmuVBiasIntrinsic and replaces it with
 * a step, pulse, sampling or multi-channel pulse kind as the Pulsed, MultiChannelPulsed and
 * Sampling flags change. Source, compliance and ranging reads and writes are forwarded to
 * whichever kind is current. SetUp and WrapUp first call Inspect, then ToCommands. Each inner
 * command array goes onto the Cuios queue with the same outer index, and then the high-voltage
 * port flag is updated. The two list generators at the end produce voltage values from an array
 * for a measurement sequence.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

using SmuVsRanging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging;
using SmuVsRangingSet = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Holds the Smu whose traits bound every value; subclasses own the ranging, source and
	/// compliance storage and produce the commands.
	/// </summary>
	public abstract class SmuVBiasIntrinsic : SetupIntrinsic, ISmuVBiasIntrinsic
	{
		protected SmuVBiasIntrinsic(Smu smu)
		{
			// Rejecting null here lets the Verify and Assert helpers dereference smu without
			// checks.
			Throw.ForNull(smu);
			this.smu = smu;
		}

		protected SmuVBiasIntrinsic(SmuVBiasIntrinsic x) : base(x)
		{
			// The copy gets the same Smu reference as x, not a copy of the Smu.
			smu = x.smu;
		}

		public abstract SmuVBiasIntrinsic Inspect();

		/// <summary>
		/// SetUp queues the commands of this lead bias ahead of the intrinsic's own commands for
		/// the pulse and multi-channel pulse kinds.
		/// </summary>
		public abstract SmuVBiasIntrinsic CreateLeadBias();


		/// <summary>
		/// The outer index selects the Cuios queue that receives the inner commands; callers skip
		/// null entries.
		/// </summary>
		public abstract Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands();


		Smu smu;
		[System.Xml.Serialization.XmlIgnore]
		public Smu Smu
		{
			get
			{
				return smu;
			}
			set
			{
				smu = Verify.NotNull(value);
			}
		}


		/// <summary>
		/// The pulse verifiers read limits through this virtual property, so an override changes
		/// their limits. VerifySource, VerifyCompliance and AssertPowerInRange read smu.Traits
		/// directly instead.
		/// </summary>
		public virtual SmuTraits Traits
		{
			get
			{
				return Smu.Traits;
			}
		}


		[System.Xml.Serialization.XmlIgnore]
		public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging Ranging
		{
			get
			{
				return GetRanging();
			}
			set
			{
				SetRanging(value);
			}
		}
		/// <summary>
		/// Ranging, Source and Compliance hold no state here; each accessor pair is implemented by
		/// the concrete kind.
		/// </summary>
		protected abstract Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging GetRanging();
		protected abstract void SetRanging(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging value);


		[System.Xml.Serialization.XmlIgnore]
		public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet Rangings
		{
			get
			{
				return GetRangings();
			}
		}
		protected abstract Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet GetRangings();


		[System.Xml.Serialization.XmlIgnore]
		public IQualifiedDouble Source
		{
			get
			{
				return GetSource();
			}
			set
			{
				SetSource(value);
			}
		}

		/// <summary>The source as a number, the form XmlSerializer keeps.</summary>
		public double SourceIO { get { return GetSource().Value; } set { SetSource(new QualifiedDouble(value)); } }
		protected abstract IQualifiedDouble GetSource();
		protected abstract void SetSource(IQualifiedDouble value);


		[System.Xml.Serialization.XmlIgnore]
		public IQualifiedDouble Compliance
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

		/// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
		public double ComplianceIO { get { return GetCompliance().Value; } set { SetCompliance(new QualifiedDouble(value)); } }
		protected abstract IQualifiedDouble GetCompliance();
		protected abstract void SetCompliance(IQualifiedDouble value);


		public double ComplianceLimit
		{
			get
			{
				return GetComplianceLimit();
			}
		}
		protected abstract double GetComplianceLimit();


		/// <summary>
		/// Accepts a magnitude up to max times 1.0000001 and returns it unchanged, not clamped. For
		/// example, with max 100 the limit is 100.00001, so 100.000005 passes and 100.0001 throws.
		/// </summary>
		protected double VerifySource(double value)
		{
			var max = smu.Traits.GetMaxVsFor(0);
			if (Math.Abs(value) > max * 1.0000001)
				throw new SmuVSrcOutOfRangeException(((ResourceQualifier)smu.Traits.Qualifier).Name, max);
			return value;
		}

		protected double VerifyCompliance(double value)
		{
			// Only the magnitude is compared, so a negative compliance has the same limit as a
			// positive one.
			var max = smu.Traits.GetMaxIsFor(0);
			if (Math.Abs(value) > max * 1.0000001)
				throw new SmuICmpOutOfRangeException(((ResourceQualifier)smu.Traits.Qualifier).Name, max);
			return value;
		}

		protected void AssertPowerInRange(double source, double compliance)
		{
			// Unlike VerifyCompliance, the allowed current here depends on the source voltage
			// passed in. A source that is valid alone can still make its compliance too large.
			var max = smu.Traits.GetMaxIsFor(source);
			if (Math.Abs(compliance) > max * 1.0000001)
				throw new SmuICmpOutOfPowerRangeException(((ResourceQualifier)smu.Traits.Qualifier).Name, max);
		}

		protected void AssertPulsePowerInRange(double source, double compliance)
		{
			// The same check as AssertPowerInRange, but against the current limit for a pulse peak
			// at this voltage.
			var max = smu.Traits.GetMaxIComplianceForVPulsePeak(source);
			if (Math.Abs(compliance) > max * 1.0000001)
				throw new SmuICmpOutOfPowerRangeException(((ResourceQualifier)smu.Traits.Qualifier).Name, max);
		}


		protected double VerifyPulseBase(double value)
		{
			var max = Traits.GetMaxVPulseBaseForICompliance(0);
			if (Math.Abs(value) > max * 1.0000001)
				throw new SmuVPulseOutOfRangeException(((ResourceQualifier)Traits.Qualifier).Name, -max, max);
			return value;
		}

		protected double VerifyPulsePeak(double value)
		{
			var max = Traits.GetMaxVPulsePeakForICompliance(0);
			if (Math.Abs(value) > max * 1.0000001)
				throw new SmuVPulseOutOfRangeException(((ResourceQualifier)Traits.Qualifier).Name, -max, max);
			return value;
		}

		protected double VerifyPulseCompliance(double value)
		{
			var max = Traits.GetMaxIComplianceForVPulsePeak(0);
			if (Math.Abs(value) > max * 1.0000001)
				throw new SmuVPulsePeakICmpOutOfRangeException(((ResourceQualifier)Traits.Qualifier).Name, -max, max);
			return value;
		}
	}

	public class SmuVBiasSetup : SmuBiasSetup, ISmuVBiasSetup
	{
		/// <summary>
		/// The voltage written to source (and to base for sampling) when common mode is switched
		/// on.
		/// </summary>
		public const double CommonModeVoltage = 0;

		SmuVBiasIntrinsic intrinsic;

		/// <summary>
		/// Gives XmlSerializer the parameterless constructor it needs; it uses a virtual SMU and a
		/// null context.
		/// </summary>
		public SmuVBiasSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}

		public SmuVBiasSetup(ISetupContext context, SmuDescriptor smuDscr)
			: base(context, smuDscr)
		{
			// A new setup always starts as the step kind.
			intrinsic = new SmuVStepBiasIntrinsic();
			intrinsic.Smu = SecureSmu(smuDscr);
			inCommonMode = false;
		}

		protected SmuVBiasSetup(SmuVBiasSetup x)
			: base(x)
		{
			// Cloning keeps the copy from sharing the intrinsic with x, since the flag setters and
			// Reset replace or mutate it.
			intrinsic = (SmuVBiasIntrinsic)x.intrinsic.Clone();
			inCommonMode = x.inCommonMode;
		}


		/// <summary>
		/// Listing the four concrete kinds lets XmlSerializer write and read whichever kind is
		/// current. Both accessors clone, so the serializer never holds the live instance.
		/// </summary>
		[XmlElement(typeof(SmuVPulseBiasIntrinsic))]
		[XmlElement(typeof(SmuVStepBiasIntrinsic))]
		[XmlElement(typeof(SmuVSamplingBiasIntrinsic))]
		[XmlElement(typeof(SmuVPulseChannelBiasIntrinsic))]
		public SmuVBiasIntrinsic IntrinsicIO
		{
			get
			{
				return (SmuVBiasIntrinsic)intrinsic.Clone();
			}
			set
			{
				intrinsic = (SmuVBiasIntrinsic)Verify.NotNull<SmuVBiasIntrinsic>(value).Clone();
			}
		}


		public override bool Pulsed
		{
			get
			{
				// The type test itself is the flag; there is no separate field.
				return intrinsic is SmuVPulseBiasIntrinsic;
			}
			set
			{
				SetPulsed(value);
			}
		}


		public override bool MultiChannelPulsed
		{
			get
			{
				return intrinsic is SmuVPulseChannelBiasIntrinsic;
			}
			set
			{
				SetMultiChannelPulsed(value);
			}
		}

		public override bool Sampling
		{
			get
			{
				return intrinsic is SmuVSamplingBiasIntrinsic;
			}
			set
			{
				SetSampling(value);
			}
		}


		bool inCommonMode;
		public bool InCommonMode
		{
			get
			{
				return inCommonMode;
			}
			set
			{
				// This assigns the value and then tests it. Setting true stores the flag, leaves
				// pulse mode and writes the common-mode values. Setting false only clears the flag
				// and leaves those values in place.
				if (inCommonMode = value)
				{
					// Only the single-channel pulse kind is undone here; a multi-channel pulse
					// intrinsic stays as it is.
					SetPulsed(false);
					SetToCommonMode();
				}
			}
		}


		public override string DatumName
		{
			get
			{
				return ((SpaSmuDescriptor)SmuDscr).VName;
			}
		}

		public override string IName
		{
			get
			{
				// When maskingComplianceSide is set, no current name is exposed, and CollectData
				// adds no current datum.
				if (!maskingComplianceSide)
				{
					return ((SpaSmuDescriptor)SmuDscr).IName;
				}
				return string.Empty;
			}
		}

		public override string VName
		{
			get
			{
				return ((SpaSmuDescriptor)SmuDscr).VName;
			}
		}

		public override IDescriptor SourceMode
		{
			get
			{
				return SmuOpModes.VSourceMode;
			}
		}

		[XmlIgnore]
		public override IQualifiedDouble Base
		{
			get
			{
				return GetBase();
			}
			set
			{
				SetBase(value);
			}
		}


		[XmlIgnore]
		public IQualifiedDouble[] Bases
		{
			get
			{
				return GetBases();
			}
		}


		[XmlIgnore]
		public override IQualifiedDouble Source
		{
			get
			{
				return intrinsic.Source;
			}
			set
			{
				// In common mode, writes are dropped silently so the forced 0 V stays.
				if (!inCommonMode)
				{
					intrinsic.Source = value;
				}
			}
		}


		[XmlIgnore]
		public IQualifiedDouble[] Sources
		{
			get
			{
				if (!inCommonMode)
				{
					return intrinsic.Smu.Traits.GetTypicalVSources();
				}
				// Common mode offers no typical values to choose from.
				return new IQualifiedDouble[0];
			}
		}


		[XmlIgnore]
		public override IQualifiedDouble Compliance
		{
			get
			{
				return intrinsic.Compliance;
			}
			set
			{
				if (!inCommonMode)
				{
					intrinsic.Compliance = value;
				}
			}
		}


		[XmlIgnore]
		public IQualifiedDouble[] Compliances
		{
			get
			{
				if (!inCommonMode)
				{
					return intrinsic.Smu.Traits.GetTypicalICompliances();
				}
				return new IQualifiedDouble[0];
			}
		}

		/// <summary>
		/// Whatever kind x is, the result is wrapped as a step intrinsic, so Pulsed,
		/// MultiChannelPulsed and Sampling all read false afterwards.
		/// </summary>
		public void Reset(SmuVBiasIntrinsic x)
		{
			Throw.ForNull(x);
			intrinsic = new SmuVStepBiasIntrinsic(x);
		}

		/// <summary>
		/// Returns false, and changes nothing, when the intrinsic is not a pulse intrinsic or the
		/// setup belongs to a different SMU descriptor.
		/// </summary>
		public bool Associate(SmuVPulseSetup setup)
		{
			Throw.ForNull(setup);
			var pulse = intrinsic as ISmuVPulseIntrinsic;
			if (pulse == null || !setup.SmuDscr.Equals(SmuDscr))
				return false;
			setup.Associate(pulse);
			return true;
		}

		public bool Associate(SmuVPulseChannelSetup setup)
		{
			Throw.ForNull(setup);
			var pulse = intrinsic as ISmuVPulseIntrinsic;
			if (pulse == null || !setup.SmuDscr.Equals(SmuDscr))
				return false;
			setup.Associate(pulse);
			return true;
		}


		/// <summary>
		/// The range must cover both levels, so the larger magnitude is passed. For example, base
		/// -2 and source 5 give 5.
		/// </summary>
		public override void ConfineSourceRange()
		{
			if (intrinsic is SmuVPulseBiasIntrinsic)
			{
				var pulsed = intrinsic as SmuVPulseBiasIntrinsic;
				intrinsic.Smu.ConfineVsRange(
					pulsed.Ranging,
					Math.Max(Math.Abs(pulsed.PulseBase.Value), Math.Abs(pulsed.Source.Value)));
			}
			else if (intrinsic is SmuVSamplingBiasIntrinsic)
			{
				var samp = intrinsic as SmuVSamplingBiasIntrinsic;
				intrinsic.Smu.ConfineVsRange(
					samp.Ranging,
					Math.Max(Math.Abs(samp.Base.Value), Math.Abs(samp.Source.Value)));
			}
			else
			{
				intrinsic.Smu.ConfineVsRange(intrinsic.Ranging, Math.Abs(intrinsic.Source.Value));
			}
		}

		public override void CollectData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);

			// The voltage datum always goes in; a name already in the collection raises
			// DuplicateDataNameException before anything is added.
			var a = CreateVSrcDatum();
			if (collection.IndexOf(a) >= 0)
				throw new DuplicateDataNameException(a.Name);
			collection.Add(a);

			if (!maskingComplianceSide)
			{
				var b = CreateICmpDatum();
				if (collection.IndexOf(b) >= 0)
					throw new DuplicateDataNameException(b.Name);
				collection.Add(b);
			}
		}

		public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
		{
			Throw.ForNull(selection);
			// The lookup is by the voltage datum name only; the method returns null when the
			// selection does not contain it.
			var i = selection.IndexOf(new DatumDescriptor(DatumName));
			if (0 <= i)
				return CreateDataGenerator(selection[i]);
			return null;
		}


		public override void Inspect()
		{
			intrinsic.Inspect();
		}

		public override void SetUp()
		{
			// Inspect runs before any command is queued.
			intrinsic.Inspect();

			if (intrinsic is SmuVPulseBiasIntrinsic)
			{
				// For a pulse, the lead bias commands are queued first so they reach each queue
				// before the pulse commands.
				var leadCmdsSet = intrinsic.CreateLeadBias().ToCommands();
				for (int i = 0; i < leadCmdsSet.Length; ++i)
				{
					if (leadCmdsSet[i] != null)
					{
						for (int j = 0; j < leadCmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(leadCmdsSet[i][j]);
					}
				}

				var cmdsSet = intrinsic.ToCommands();
				for (int i = 0; i < cmdsSet.Length; ++i)
				{
					if (cmdsSet[i] != null)
					{
						for (int j = 0; j < cmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(cmdsSet[i][j]);
					}
				}

				// The port is marked high voltage when either level's magnitude exceeds
				// HIGH_VOLTAGE.
				UpdateHighVoltagePort(
					new ChannelUnitPort(intrinsic.Smu),
					Math.Abs(Base.Value) > HIGH_VOLTAGE || Math.Abs(Source.Value) > HIGH_VOLTAGE);
			}
			else if (intrinsic is SmuVSamplingBiasIntrinsic)
			{
				var cmdsSet = intrinsic.ToCommands();
				for (int i = 0; i < cmdsSet.Length; ++i)
				{
					if (cmdsSet[i] != null)
					{
						for (int j = 0; j < cmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(cmdsSet[i][j]);
					}
				}

				UpdateHighVoltagePort(
					new ChannelUnitPort(intrinsic.Smu),
					Math.Abs(Base.Value) > HIGH_VOLTAGE || Math.Abs(Source.Value) > HIGH_VOLTAGE);
			}
			else
			{
				var cmdsSet = intrinsic.ToCommands();
				for (int i = 0; i < cmdsSet.Length; ++i)
				{
					if (cmdsSet[i] != null)
					{
						for (int j = 0; j < cmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(cmdsSet[i][j]);
					}
				}

				UpdateHighVoltagePort(
					new ChannelUnitPort(intrinsic.Smu),
					Math.Abs(Source.Value) > HIGH_VOLTAGE);
			}
			// Only this overload flushes. SetUp(int) on its multi-channel path and both WrapUp
			// overloads leave the queued commands unflushed.
			Context.Cuios.FlushAllQueues();
		}

		/// <summary>
		/// For a multi-channel pulse, commands are built for the given output order and the
		/// returned order is one higher (3 gives 4). Any other kind runs SetUp() and returns the
		/// order unchanged.
		/// </summary>
		public override int SetUp(int outputOrder)
		{
			// The local variable shadows the field; this.intrinsic names the field where the Smu
			// is needed.
			var intrinsic = this.intrinsic as SmuVPulseChannelBiasIntrinsic;
			if (intrinsic != null)
			{
				intrinsic.Inspect();

				var leadCmdsSet = intrinsic.CreateLeadBias().ToCommands();
				for (int i = 0; i < leadCmdsSet.Length; ++i)
				{
					if (leadCmdsSet[i] != null)
					{
						for (int j = 0; j < leadCmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(leadCmdsSet[i][j]);
					}
				}

				var cmdsSet = intrinsic.ToCommands(outputOrder);
				for (int i = 0; i < cmdsSet.Length; ++i)
				{
					if (cmdsSet[i] != null)
					{
						for (int j = 0; j < cmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(cmdsSet[i][j]);
					}
				}

				UpdateHighVoltagePort(
					new ChannelUnitPort(this.intrinsic.Smu),
					Math.Abs(Base.Value) > HIGH_VOLTAGE || Math.Abs(Source.Value) > HIGH_VOLTAGE);

				outputOrder += 1;
			}
			else
			{
				SetUp();
			}
			return outputOrder;
		}

		/// <summary>
		/// Unlike SetUp, no lead bias is queued and nothing is flushed.
		/// </summary>
		public override void WrapUp()
		{
			intrinsic.Inspect();
			var cmdsSet = intrinsic.ToCommands();
			for (int i = 0; i < cmdsSet.Length; ++i)
			{
				if (cmdsSet[i] != null)
				{
					for (int j = 0; j < cmdsSet[i].Length; ++j)
						Context.Cuios[i].Enqueue(cmdsSet[i][j]);
				}
			}

			if (intrinsic is SmuVSamplingBiasIntrinsic)
			{
				UpdateHighVoltagePort(
					new ChannelUnitPort(intrinsic.Smu),
					Math.Abs(Base.Value) > HIGH_VOLTAGE || Math.Abs(Source.Value) > HIGH_VOLTAGE);
			}
			else
			{
				UpdateHighVoltagePort(
					new ChannelUnitPort(intrinsic.Smu),
					Math.Abs(Source.Value) > HIGH_VOLTAGE);
			}
		}

		/// <summary>
		/// The same rule as SetUp(int): only a multi-channel pulse consumes an output order slot.
		/// </summary>
		public override int WrapUp(int outputOrder)
		{
			var intrinsic = this.intrinsic as SmuVPulseChannelBiasIntrinsic;
			if (intrinsic != null)
			{
				intrinsic.Inspect();

				var cmdsSet = intrinsic.ToCommands(outputOrder);
				for (int i = 0; i < cmdsSet.Length; ++i)
				{
					if (cmdsSet[i] != null)
					{
						for (int j = 0; j < cmdsSet[i].Length; ++j)
							Context.Cuios[i].Enqueue(cmdsSet[i][j]);
					}
				}

				UpdateHighVoltagePort(
					new ChannelUnitPort(this.intrinsic.Smu),
					Math.Abs(Base.Value) > HIGH_VOLTAGE || Math.Abs(Source.Value) > HIGH_VOLTAGE);

				outputOrder += 1;
			}
			else
			{
				WrapUp();
			}
			return outputOrder;
		}

		public override Object Clone()
		{
			return new SmuVBiasSetup(this);
		}

		protected override Smu GetSmu()
		{
			return intrinsic.Smu;
		}

		/// <summary>
		/// The common-mode compliance comes from the SMU's traits, so a new SMU needs those values
		/// written again.
		/// </summary>
		protected override void SetSmu(Smu smu)
		{
			intrinsic.Smu = smu;
			if (inCommonMode)
				SetToCommonMode();
		}


		/// <summary>
		/// In common mode, a request for pulsed acts like false. Each conversion builds the new
		/// kind from the current intrinsic through its copy constructor.
		/// </summary>
		void SetPulsed(bool pulsed)
		{
			if (pulsed && !inCommonMode)
			{
				if (!(intrinsic is SmuVPulseBiasIntrinsic))
					intrinsic = new SmuVPulseBiasIntrinsic(intrinsic);
			}
			else
			{
				if (intrinsic is SmuVPulseBiasIntrinsic)
					intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
			}
		}

		void SetMultiChannelPulsed(bool pulsed)
		{
			if (pulsed && !inCommonMode)
			{
				if (!(intrinsic is SmuVPulseChannelBiasIntrinsic))
					intrinsic = new SmuVPulseChannelBiasIntrinsic(intrinsic);
			}
			else
			{
				if (intrinsic is SmuVPulseChannelBiasIntrinsic)
					intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
			}
		}

		/// <summary>
		/// Unlike the pulse setters, this ignores common mode. SetToCommonMode handles the sampling
		/// kind by also zeroing its base.
		/// </summary>
		void SetSampling(bool sampling)
		{
			if (sampling)
			{
				if (!(intrinsic is SmuVSamplingBiasIntrinsic))
					intrinsic = new SmuVSamplingBiasIntrinsic(intrinsic);
			}
			else
			{
				if (intrinsic is SmuVSamplingBiasIntrinsic)
					intrinsic = new SmuVStepBiasIntrinsic(intrinsic);
			}
		}

		DatumDescriptor CreateVSrcDatum()
		{
			var rangeValue = new QualifiedDoubleRange();
			// If GetVsRange throws ArgumentOutOfRangeException for the current ranging and source,
			// the datum range falls back to the SMU's maximum from GetMaxVsFor(0).
			double maxVs = intrinsic.Smu.Traits.GetMaxVsFor(0);
			try
			{
				maxVs = intrinsic.Smu.Traits.GetVsRange(intrinsic.Ranging, intrinsic.Source.Value).AbsMaxValue;
			}
			catch (ArgumentOutOfRangeException) { }

			rangeValue.MinValue.Value = -1.0 * maxVs;
			rangeValue.MaxValue.Value = maxVs;

			return new DatumDescriptor(DatumName, null, PhysicalUnit.Voltage, rangeValue);
		}

		DatumDescriptor CreateICmpDatum()
		{
			var rangeValue = new QualifiedDoubleRange();
			// The current datum range is symmetric around zero and as wide as the compliance
			// magnitude.
			double d = Math.Abs(intrinsic.Compliance.Value);

			rangeValue.MinValue.Value = -1.0 * d;
			rangeValue.MaxValue.Value = d;

			return new DatumDescriptor(((SpaSmuDescriptor)SmuDscr).IName, null, PhysicalUnit.Current, rangeValue);
		}


		void SetToCommonMode()
		{
			// A virtual SMU is left alone.
			if (intrinsic.Smu is VirtualSmu)
				return;
			var vSamp = intrinsic as SmuVSamplingBiasIntrinsic;
			if (vSamp != null)
			{
				vSamp.Base = new FullScaleQualifiedDouble(CommonModeVoltage);
				vSamp.Source = new FullScaleQualifiedDouble(CommonModeVoltage);
				// The compliance is set to the SMU's GetMaxIsFor(0) current.
				vSamp.Compliance = new FullScaleQualifiedDouble(intrinsic.Smu.Traits.GetMaxIsFor(0));
			}
			else
			{
				intrinsic.Source = new FullScaleQualifiedDouble(CommonModeVoltage);
				intrinsic.Compliance = new FullScaleQualifiedDouble(intrinsic.Smu.Traits.GetMaxIsFor(0));
			}
		}


		SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
		{
			// A sampling intrinsic gets a generator that moves from base to source using
			// stepIndexQuery. Every other kind gets a constant-voltage generator.
			var samp = intrinsic as SmuVSamplingBiasIntrinsic;
			if (samp == null)
			{
				return new SmuVBiasDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.Ranging, intrinsic.Source.Value);
			}
			else
			{
				return new SmuVStepBiasDataGenerator(
					datum, samp.Smu.Traits, samp.Ranging, samp.Base.Value, samp.Source.Value, stepIndexQuery);
			}
		}


		IQualifiedDouble GetBase()
		{
			var samp = intrinsic as SmuVSamplingBiasIntrinsic;
			if (samp != null)
				return samp.Base;
			// Only the sampling kind has a base; the other kinds report the value from
			// CreateInvalidBaseValue.
			return CreateInvalidBaseValue();
		}

		void SetBase(IQualifiedDouble value)
		{
			var samp = intrinsic as SmuVSamplingBiasIntrinsic;
			// For the other kinds the write is dropped.
			if (samp != null)
				samp.Base = value;
		}


		IQualifiedDouble[] GetBases()
		{
			var samp = intrinsic as SmuVSamplingBiasIntrinsic;
			if (samp != null)
				return samp.Smu.Traits.GetTypicalVSources();
			return new IQualifiedDouble[0];
		}

		static void Fallback(SmuVBiasSetup sender, EventArgs e)
		{
		}
	} // class

	/// <summary>
	/// Repeats each value sampleCountPerStep times before moving on. For sources {1, 2} and a count
	/// of 2, the first four values are 1, 1, 2, 2. The index itself keeps growing and is passed
	/// through CirculateIndex.
	/// </summary>
	public class SmuVListStepDataGenerator : SmuVsDataGenerator
	{
		readonly double[] sources;
		int index;

		readonly int sampleCountPerStep;
		int sampleIndex;


		public SmuVListStepDataGenerator(
			DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging, double[] sources, int sampleCountPerStep)
			: base(datumDscr, traits, ranging)
		{
			Throw.ForNull(sources);
			// Both checks are needed: an empty array has nothing to index, and a count below 1
			// would break the modulo step in Generate.
			if (sources.Length < 1 || sampleCountPerStep < 1)
				throw new ArgumentOutOfRangeException();

			this.sources = sources;
			index = 0;

			this.sampleCountPerStep = sampleCountPerStep;
			sampleIndex = 0;
		}


		public override IQualifiedDouble Generate()
		{
			var source = CreateVsValue(
				sources[CirculateIndex(index, sources.Length)]);

			// sampleIndex counts calls, so the index advances on every count-th call.
			if (++sampleIndex % sampleCountPerStep == 0)
				++index;
			return source;
		}
	} // class

	/// <summary>
	/// Walks the array one value per call and restarts at index 0 after every sampleCountPerStep
	/// calls. With a count of 3, the indices are 0, 1, 2, 0, 1, 2.
	/// </summary>
	public class SmuVListSweepDataGenerator : SmuVsDataGenerator
	{
		readonly double[] sources;
		int index;

		readonly int sampleCountPerStep;
		int sampleIndex;


		public SmuVListSweepDataGenerator(
			DatumDescriptor datumDscr, SmuTraits traits, SmuVsRanging ranging, double[] sources, int sampleCountPerStep)
			: base(datumDscr, traits, ranging)
		{
			Throw.ForNull(sources);
			if (sources.Length < 1)
				throw new ArgumentOutOfRangeException();

			this.sources = sources;
			index = 0;

			this.sampleCountPerStep = sampleCountPerStep;
			sampleIndex = 0;
		}


		public override IQualifiedDouble Generate()
		{
			var source = CreateVsValue(
				sources[CirculateIndex(index, sources.Length)]);

			// The reset depends only on the call count, not on the array length, so CirculateIndex
			// handles counts larger than the array.
			if (++sampleIndex % sampleCountPerStep == 0)
				index = 0;
			else
				++index;
			return source;
		}
	} // class
} // namespace
