/*
 * Holds the settings of a pulsed voltage sweep on one SMU (ranging, pulse base, start, stop,
 * current compliance and power compliance) in a private struct, and turns them into one frame's
 * list of source, sense and trigger commands. The setters check each voltage against the SMU's
 * maximum source voltage and each compliance against its maximum current, and throw when a limit
 * is exceeded. Inspect reads every value back through its getter, which pairs it with a range
 * resolution, stores the result and then checks log-sweep polarity and the power limit. Copies
 * duplicate the struct, so edits to a clone stay in the clone.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuVPulseSweepRangeIntrinsic : SmuSweepRangeIntrinsic, ISmuVSweepRangeIntrinsic, ISmuVPulseIntrinsic
	{
		public class Default
		{
			public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
			public const double PulseBase = 0.0;
			public const double Start = 0.0;
			public const double Stop = 1.0;
			public const double Compliance = 0.1;
			public const double PowerCompliance = 0.0;
		}

		public SmuVPulseSweepRangeIntrinsic()
			: this(new VirtualSmu())
		{
		}

		/// <summary>
		/// Starts from fixed values without running any checks. The literals are the same numbers
		/// as the Default constants.
		/// </summary>
		public SmuVPulseSweepRangeIntrinsic(Smu smu)
			: base(smu)
		{
			vs.Ranging = Default.Ranging;
			vs.PulseBase = 0.0;
			vs.Start = 0.0;
			vs.Stop = 1.0;
			vs.Compliance = 0.1;
			vs.PowerCompliance = 0.0;
		}

		/// <summary>
		/// Converts from any voltage sweep intrinsic. Each value goes through its checking setter,
		/// and a value that throws is replaced by its default on its own, so a rejected stop still
		/// keeps a valid start. The pulse base always starts at 0.0. Power compliance keeps the
		/// struct's 0.0 because SetPowerCompliance stores nothing.
		/// </summary>
		public SmuVPulseSweepRangeIntrinsic(ISmuVSweepRangeIntrinsic x)
			: base(x.Smu)
		{
			try
			{
				SetRanging(x.Ranging);
			}
			catch
			{
				vs.Ranging = Default.Ranging;
			}
			vs.PulseBase = 0.0;
			try
			{
				SetStart(x.Start);
			}
			catch
			{
				vs.Start = 0.0;
			}
			try
			{
				SetStop(x.Stop);
			}
			catch
			{
				vs.Stop = 1.0;
			}
			try
			{
				SetCompliance(x.Compliance);
			}
			catch
			{
				vs.Compliance = 0.1;
			}
			try
			{
				SetPowerCompliance(x.PowerCompliance);
			}
			catch
			{
				vs.PowerCompliance = 0.0;
			}
		}

		/// <summary>
		/// vs is a struct, so this assignment copies every field. SweepMode is a reference, so the
		/// copy and the original point to the same object.
		/// </summary>
		protected SmuVPulseSweepRangeIntrinsic(SmuVPulseSweepRangeIntrinsic x)
			: base(x)
		{
			vs = x.vs;
		}

		[XmlIgnore]
		public override SmuTraits Traits
		{
			// Wraps the base traits in a new PulsedSmuTraits object on every read. All range and
			// limit lookups in this class go through these pulsed traits.
			get	{ return new PulsedSmuTraits(base.Traits); }
		}

		[XmlIgnore]
		public IQualifiedDouble PulseBase
		{
			get { return GetPulseBase(); }
			set { SetPulseBase(value); }
		}

		/// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
		public double PulseBaseIO { get { return vs.PulseBase; } set { vs.PulseBase = value; } }

		[XmlIgnore]
		public SmuVsRanging Ranging
		{
			get { return GetRanging(); }
			set { SetRanging(value); }
		}

		public SmuVsRangingSet Rangings
		{
			get { return Traits.VsRangings; }
		}

		public override object Clone()
		{
			return new SmuVPulseSweepRangeIntrinsic(this);
		}

		/// <summary>
		/// Builds a step bias on the same SMU. Its source is the pulse base and its compliance
		/// matches this sweep's.
		/// </summary>
		public SmuVBiasIntrinsic CreateLeadBias()
		{
			var intrinsic = new SmuVStepBiasIntrinsic(Smu);
			intrinsic.Source = GetPulseBase();
			intrinsic.Compliance = GetCompliance();
			return intrinsic;
		}

		public override SmuSweepRangeIntrinsic Inspect(SweepMode mode)
		{
			Throw.ForNull(mode);

			// Each getter's value is written into vs before it is checked, so ToCommands later
			// sends these qualified numbers. The first value that fails throws, and the fields
			// after it stay unchanged.
			VerifySource(vs.PulseBase = GetPulseBase().Value);
			VerifySource(vs.Start = GetStart().Value);
			VerifySource(vs.Stop = GetStop().Value);
			VerifyCompliance(vs.Compliance = GetCompliance().Value);
			VerifyCompliance(vs.PowerCompliance = GetPowerCompliance().Value);

			// The polarity and power checks run after the write-backs, so they see the updated
			// values.
			AssertLogSweepPolarityConsistency(mode);
			AssertPowerInRange();
			return this;
		}

		public override ICommand[][] ToCommands(SweepMode sweepMode, int step)
		{
			Throw.ForNull(sweepMode);

			vs.SweepMode = sweepMode;
			vs.Step = step;

			// The trigger count is the number of points for a single locus and twice that
			// otherwise. For example, step 11 with a double locus gives 22.
			int count = step * (sweepMode.Locus == SweepMode.SingleLocus ? 1 : 2);
			var setModeAndSourFuncTrigCont = new SourFuncTrigContOn();
			var setModeVolt = new SourFuncModeVolt();
			var setShapePulse = new SourFuncShapPuls();
			var setSourRangAuto = new SourVoltRangAuto();
			var setSourRangAutoLlim = new SourVoltRangAutoLlimMin();
			var setSourceBase = new SourVoltImm();
			setSourceBase.Source = vs.PulseBase;
			var setSourceStart = new SourVoltStar();
			setSourceStart.Start = vs.Start;
			var setSourceStop = new SourVoltStop();
			setSourceStop.Stop = vs.Stop;
			var setPoint = new SourVoltPoin();
			setPoint.Points = step;
			var setSweepType = new SourVoltModeSwe();
			var setSpacing = new SourSweSpac();
			setSpacing.Mode = sweepMode;
			var setAscending = new SourSweSta();
			setAscending.Mode = sweepMode;
			var setCompliance = new SensCurrProt();
			setCompliance.Protection = vs.Compliance;
			var setTrigCountToOne = new ArmTranCoun();
			setTrigCountToOne.Count = 1;
			var setCount = new TrigTranCoun();
			setCount.Count = count;
			setModeAndSourFuncTrigCont.Channel = setModeVolt.Channel = setShapePulse.Channel = setSourRangAuto.Channel = setSourRangAutoLlim.Channel = setSourceBase.Channel = setSourceStart.Channel = setSourceStop.Channel = setPoint.Channel = setSweepType.Channel = setSpacing.Channel = setAscending.Channel = setCompliance.Channel = setTrigCountToOne.Channel = setCount.Channel = Smu.Channel;
			// The array has one slot per frame, four in all. Only the slot for this SMU's frame is
			// filled and the others stay null.
			var commands = new ICommand[4][];
			commands[Smu.Channel.FrameIndex] = new ICommand[] {setModeAndSourFuncTrigCont, setShapePulse, setSourRangAuto, setSourRangAutoLlim, setSourceBase, setSourceStart, setSourceStop, setPoint, setSweepType, setSpacing, setAscending, setCompliance, setModeVolt, setTrigCountToOne, setCount};
			return commands;
		}

		public override ICommand[][] ToCommands(int outputOrder)
		{
			// Pulsed sweeps support only the overload that takes a sweep mode.
			throw new NotSupportedException();
		}

		protected override IQualifiedDouble GetStart()
		{
			// When power compliance reports as off, the resolution comes from the range covering
			// start, stop and base. Otherwise it comes from the range covering only base and
			// start.
			return SetupIntrinsic.CreateQualifiedDouble(vs.Start,
				SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance) ? GetRange().Resolution : GetStartRange().Resolution);
		}

		protected override void SetStart(IQualifiedDouble value)
		{
			// A null start falls back to 0.0. A null stop falls back to 1.0 and a null compliance
			// to 0.1, matching Default.
			vs.Start = VerifySource(value == null ? 0.0 : value.Value);
		}

		protected override IQualifiedDouble GetStop()
		{
			return SetupIntrinsic.CreateQualifiedDouble(vs.Stop,
				SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance) ? GetRange().Resolution : GetStopRange().Resolution);
		}

		protected override void SetStop(IQualifiedDouble value)
		{
			vs.Stop = VerifySource(value == null ? 1.0 : value.Value);
		}

		protected override IQualifiedDouble GetCompliance()
		{
			// With power compliance off, the compliance becomes an auto-ranged current value from
			// the traits. Otherwise it is a plain value with resolution 0.
			return SetupIntrinsic.IsPwrCmpOff(vs.PowerCompliance)
				? Traits.CreateAutoRangingIsValue(vs.Compliance)
				: SetupIntrinsic.CreateQualifiedDouble(vs.Compliance, 0.0, false);
		}

		protected override void SetCompliance(IQualifiedDouble value)
		{
			vs.Compliance = VerifyCompliance(value == null ? 0.1 : value.Value);
		}
		protected override double GetComplianceLimit()
		{
			return Traits.GetMaxIPulsePeakForVCompliance(0);
		}

		protected override IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp(Smu, vs.PowerCompliance);
		}

		protected override void SetPowerCompliance(IQualifiedDouble value)
		{
		}

		private IQualifiedDouble GetPulseBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble(vs.PulseBase, GetRange().Resolution);
		}

		private void SetPulseBase(IQualifiedDouble value)
		{
			// A null value keeps the current pulse base, whereas null start and stop reset to
			// their defaults.
			vs.PulseBase = VerifySource(value == null ? vs.PulseBase : value.Value);
		}

		private SmuVsRanging GetRanging()
		{
			return vs.Ranging;
		}

		private void SetRanging(SmuVsRanging value)
		{
			vs.Ranging = value;
		}

		private SmuVsRange GetRange()
		{
			try
			{
				// Picks the range for the largest magnitude among start, stop and base. For
				// example, start -2, stop 1.5 and base 0.5 give 2. If the lookup throws, the code
				// falls back to auto ranging at the maximum voltage, so the getters still get a
				// resolution.
				var sourceValue = Math.Max(Math.Abs(vs.Start), Math.Abs(vs.Stop));
				return Traits.GetVsRange(vs.Ranging, Math.Max(sourceValue, Math.Abs(vs.PulseBase)));
			}
			catch
			{
				return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
			}
		}
		private SmuVsRange GetStartRange()
		{
			try
			{
				return Traits.GetVsRange(vs.Ranging, Math.Max(Math.Abs(vs.PulseBase), Math.Abs(vs.Start)));
			}
			catch
			{
				return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
			}
		}
		private SmuVsRange GetStopRange()
		{
			try
			{
				return Traits.GetVsRange(vs.Ranging, Math.Max(Math.Abs(vs.PulseBase), Math.Abs(vs.Stop)));
			}
			catch
			{
				return Traits.GetVsRange(SmuVsRanging.VsAuto, Traits.GetMaxVsFor(0));
			}
		}

		private double VerifySource(double value)
		{
			double vMax = Traits.GetMaxVsFor(0);

			// The relative tolerance of 1e-7 lets a value that is just over the maximum through.
			// With a vMax of 100, values up to 100.00001 pass.
			if (Math.Abs(value) > vMax * (1 + 1e-7))
			{
				throw new SmuVSrcOutOfRangeException(Traits.Qualifier.Name, vMax);
			}
			return value;
		}

		private double VerifyCompliance(double value)
		{
			double iMax = Traits.GetMaxIsFor(0);

			if (Math.Abs(value) > iMax * (1 + 1e-7))
			{
				throw new SmuICmpOutOfRangeException(Traits.Qualifier.Name, iMax);
			}

			return value;
		}

		private void AssertLogSweepPolarityConsistency(SweepMode mode)
		{
			if (!(mode is LogSweepMode))
			{
				return;
			}
			// A log sweep needs start and stop to be nonzero and of the same sign. A product of 0
			// or less catches both cases; for example, -1 and 2 give -2 and throw.
			if (vs.Start * vs.Stop <= 0)
			{
				throw new SmuLogSweepPolarityException();
			}
		}

		private void AssertVPulsePolarityConsistency()
		{
		}

		private void AssertPowerInRange()
		{
			// The allowed compliance is the smallest of the limits at start, stop and pulse base.
			// The compliance's magnitude is compared against it with the same 1e-7 tolerance.
			double allowedForStart = Traits.GetMaxIComplianceForVPulsePeak(vs.Start);
			double allowedForStop = Traits.GetMaxIComplianceForVPulsePeak(vs.Stop);
			var allowed = Math.Min(allowedForStart, allowedForStop);
			allowed = Math.Min(allowed, Traits.GetMaxIComplianceForVPulseBase(vs.PulseBase));
			if (Math.Abs(vs.Compliance) > allowed * (1 + 1e-7))
			{
				throw new SmuICmpOutOfPowerRangeException(Traits.Qualifier.Name, allowed);
			}
		}

		/// <summary>
		/// SweepMode and Step are written only by ToCommands.
		/// </summary>
		private struct VoltageSource
		{
			public SmuVsRanging Ranging;
			public double PulseBase;
			public double Start;
			public double Stop;
			public double Compliance;
			public double PowerCompliance;
			public SweepMode SweepMode;
			public int Step;
		}

		private VoltageSource vs;
	}
}
