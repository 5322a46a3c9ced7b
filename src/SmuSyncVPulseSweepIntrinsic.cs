/*
 * Models a two-channel sweep in which one SMU outputs a pulsed voltage sweep and the other a DC
 * voltage sweep over the same number of points. Settings live in two private structs. The Prim
 * accessors read and write `secondary`, the Sync accessors and the pulse base read and write
 * `primary`. `Inspect` re-verifies every stored value against the channel traits and derives the
 * pulse peaks from the DC start and stop. It should run before `ToCommands`, which turns both
 * structs into per-channel command arrays.
 */
using System;
using Core = Agilent.B1500.DataModels;
using CondGroups = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using SmuIv = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using AppTypes = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Svc = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuSyncVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic
	{
		/// <summary>
		/// Uses a `VirtualSmu` as the primary unit and passes no sync unit.
		/// </summary>
		public SmuSyncVPulseSweepIntrinsic()
			: this(new VirtualSmu(), null)
		{ }

		public SmuSyncVPulseSweepIntrinsic(Smu primSmu)
			: this(primSmu, null)
		{ }

		public SmuSyncVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
			: base(primSmu, syncSmu)
		{
			// The chained assignments fill both structs with the same defaults: a single linear
			// sweep of 101 points, 0 to 1 V and 0.1 compliance.
			primary.Mode = Default.Mode;
			primary.Step = 101;
			primary.Ranging = secondary.Ranging = SmuVSweepIntrinsic.Default.Ranging;
			primary.PulsePeakStart = secondary.Start = 0d;
			primary.PulsePeakStop = secondary.Stop = 1d;
			primary.Compliance = secondary.Compliance = 0.1;
			primary.PowerCompliance = secondary.PowerCompliance = 0d;
		}

		public SmuSyncVPulseSweepIntrinsic(SmuVSweepIntrinsic x)
			: base(x)
		{
			// Any locus other than the double locus becomes a single sweep.
			primary.Mode = x.Mode.Locus.Equals(CondGroups.SweepMode.DoubleLocus) ? CondGroups.LinearSweepMode.Double : CondGroups.LinearSweepMode.Single;
			primary.Step = x.Step;
			// The cast throws `InvalidCastException` if `x` does not implement the interface. Each
			// setter call below runs in its own try, so one rejected value only falls back to its
			// default and does not stop the rest from being copied.
			var prim = (ISmuPrimVSweepIntrinsic) x;
			try { SetPrimRanging(prim.Ranging); } catch { secondary.Ranging = SmuVSweepIntrinsic.Default.Ranging; }
			try { SetPrimStart(prim.Start); } catch { secondary.Start = 0d; }
			try { SetPrimStop(prim.Stop); } catch { secondary.Stop = 1d; }
			try { SetPrimCompliance(prim.Compliance); } catch { secondary.Compliance = 0.1; }
			try { SetPrimPowerCompliance(prim.PowerCompliance); } catch { primary.PowerCompliance = 0d; }
			var sync = (ISmuSyncVSweepIntrinsic) x;
			try { SetSyncRanging(sync.Ranging); } catch { primary.Ranging = SmuVSweepIntrinsic.Default.Ranging; }
			try { SetSyncStart(sync.Start); } catch { primary.PulsePeakStart = 0d; }
			try { SetSyncStop(sync.Stop); } catch { primary.PulsePeakStop = 1d; }
			try { SetSyncCompliance(sync.Compliance); } catch { primary.Compliance = 0.1; }
		}

		protected SmuSyncVPulseSweepIntrinsic(SmuSyncVPulseSweepIntrinsic x)
			: base(x)
		{
			// The structs are value types, so these assignments copy the fields, and the clone
			// does not share settings with `x`.
			primary = x.primary;
			secondary = x.secondary;
		}

		/// <summary>
		/// Wraps the base traits in a new `PulsedSmuTraits` on every access. The sync range and
		/// limit checks below therefore use pulsed limits.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override SmuTraits SyncTraits { get { return new PulsedSmuTraits(base.SyncTraits); } }

		/// <summary>
		/// Reads with the sync source range resolution. Writes are checked against the sync
		/// channel's maximum voltage, and null becomes `Default.PulseBase`.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Agilent.B1500.DataModels.IQualifiedDouble PulseBase { get { return GetPulseBase(); } set { SetPulseBase(value); } }
		/// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
		public double PulseBaseIO { get { return primary.PulseBase; } set { primary.PulseBase = value; } }

		public override object Clone()
		{
			return new SmuSyncVPulseSweepIntrinsic(this);
		}

		/// <summary>
		/// The order of steps matters. The DC start and stop are verified first, then
		/// `SetSyncDomain` derives the pulse peaks from them, and only then are the peaks checked.
		/// For example, with offset 0.5, ratio 2 and a DC start of 1, the peak start becomes 2.5
		/// before it is verified. Any out-of-range value throws out of this method.
		/// </summary>
		public override SmuVSweepIntrinsic Inspect()
		{
			VerifyPrimSource(secondary.Start = GetPrimStart().Value);
			VerifyPrimSource(secondary.Stop = GetPrimStop().Value);
			VerifyPrimCompliance(secondary.Compliance = GetPrimCompliance().Value);
			AssertPrimPowerInRange();
			SetSyncDomain();
			VerifySyncSource(primary.PulseBase = GetPulseBase().Value);
			VerifySyncSource(primary.PulsePeakStart = GetSyncStart().Value);
			VerifySyncSource(primary.PulsePeakStop = GetSyncStop().Value);
			VerifySyncCompliance(primary.Compliance = GetSyncCompliance().Value);
			AssertSyncPowerInRange();
			return this;
		}

		public override SmuIv.ICommand[][] ToCommands()
		{
			// The compliance check uses the largest swing of a pulse peak away from the base. With
			// base 0, peak start -1 and peak stop 3 this gives max(1, 3) = 3.
			var cmpLmt = Math.Max(Math.Abs(primary.PulsePeakStart - primary.PulseBase), Math.Abs(primary.PulsePeakStop - primary.PulseBase));
			AssertICmpKeepingLowerLimit(cmpLmt, primary.Compliance);
			AssertSyncKeepingResolution();
			// The trigger count is the number of points per pass times the number of passes. For
			// example, 101 points in double mode gives 202.
			var actualSweep = primary.Step * (primary.Mode.Locus == CondGroups.SweepMode.SingleLocus ? 1 : 2);
			// The s1 block drives the primary SMU with the pulsed shape, using the pulse base as
			// its immediate level and the peaks as its sweep endpoints.
			var s1TrgContSour = new SmuIv.SourFuncTrigContOn();
			var s1SrcFuncMode = new SmuIv.SourFuncModeVolt();
			var s1SrcFuncShap = new SmuIv.SourFuncShapPuls();
			var s1SrcVoltRangAuto = new SmuIv.SourVoltRangAuto();
			var s1SrcVoltRangAutoLlimMin = new SmuIv.SourVoltRangAutoLlimMin();
			var s1SrcVoltImm = new SmuIv.SourVoltImm { Source = primary.PulseBase };
			var s1SrcVoltStar = new SmuIv.SourVoltStar { Start = primary.PulsePeakStart };
			var s1SrcVoltStop = new SmuIv.SourVoltStop { Stop = primary.PulsePeakStop };
			var s1SrcVoltPoin = new SmuIv.SourVoltPoin { Points = primary.Step };
			var s1SrcVoltModeSwe = new SmuIv.SourVoltModeSwe();
			var s1SrcSweSpac = new SmuIv.SourSweSpac { Mode = primary.Mode };
			var s1SrcSweSta = new SmuIv.SourSweSta { Mode = primary.Mode };
			var s1SrcSweRang = new SmuIv.SourSweRang { Mode = SmuIv.SweepRangingModes.Normal };
			var s1SensCurrProt = new SmuIv.SensCurrProt { Protection = primary.Compliance };
			var s1ArmTranCoun = new SmuIv.ArmTranCoun { Count = 1 };
			var s1TrigTranCoun = new SmuIv.TrigTranCoun { Count = actualSweep };
			// The s2 block drives the sync SMU with a DC shape from `secondary`. It shares
			// `primary.Step` and `primary.Mode`, so both channels sweep the same number of points
			// in the same direction pattern.
			var s2TrgContSour = new SmuIv.SourFuncTrigContOn();
			var s2SrcFuncMode = new SmuIv.SourFuncModeVolt();
			var s2SrcFuncShap = new SmuIv.SourFuncShapDC();
			var s2SrcVoltRangAuto = new SmuIv.SourVoltRangAuto();
			var s2SrcVoltRangAutoLlimMin = new SmuIv.SourVoltRangAutoLlimMin();
			var s2SrcVoltImm = new SmuIv.SourVoltImm { Source = secondary.Start };
			var s2SrcVoltStar = new SmuIv.SourVoltStar { Start = secondary.Start };
			var s2SrcVoltStop = new SmuIv.SourVoltStop { Stop = secondary.Stop };
			var s2SrcVoltPoin = new SmuIv.SourVoltPoin { Points = primary.Step };
			var s2SrcVoltModeSwe = new SmuIv.SourVoltModeSwe();
			var s2SrcSweSta = new SmuIv.SourSweSta { Mode = primary.Mode };
			var s2SrcSweSpac = new SmuIv.SourSweSpac { Mode = primary.Mode };
			var s2SrcSweRang = new SmuIv.SourSweRang { Mode = SmuIv.SweepRangingModes.Normal };
			var s2SensCurrProt = new SmuIv.SensCurrProt { Protection = secondary.Compliance };
			var s2ArmTranCoun = new SmuIv.ArmTranCoun { Count = 1 };
			var s2TrigTranCoun = new SmuIv.TrigTranCoun { Count = actualSweep };
			s1TrgContSour.Channel = s1SrcFuncMode.Channel = s1SrcFuncShap.Channel = s1SrcVoltRangAuto.Channel =
			s1SrcVoltRangAutoLlimMin.Channel = s1SrcVoltImm.Channel = s1SrcVoltStar.Channel = s1SrcVoltStop.Channel =
			s1SrcVoltPoin.Channel = s1SrcVoltModeSwe.Channel = s1SrcSweSpac.Channel = s1SrcSweSta.Channel =
			s1SrcSweRang.Channel = s1SensCurrProt.Channel = s1ArmTranCoun.Channel = s1TrigTranCoun.Channel = PrimSmu.Channel;
			s2TrgContSour.Channel = s2SrcFuncMode.Channel = s2SrcFuncShap.Channel = s2SrcVoltRangAuto.Channel =
			s2SrcVoltRangAutoLlimMin.Channel = s2SrcVoltImm.Channel = s2SrcVoltStar.Channel = s2SrcVoltStop.Channel =
			s2SrcVoltPoin.Channel = s2SrcVoltModeSwe.Channel = s2SrcSweSpac.Channel = s2SrcSweSta.Channel =
			s2SrcSweRang.Channel = s2SensCurrProt.Channel = s2ArmTranCoun.Channel = s2TrigTranCoun.Channel = SyncSmu.Channel;
			// Holds one slot per frame, indexed by `FrameIndex`. A frame with no channel stays
			// null, and a `FrameIndex` outside 0 to 3 throws `IndexOutOfRangeException`.
			var commands = new SmuIv.ICommand[4][];
			commands[PrimSmu.Channel.FrameIndex] =
				new SmuIv.ICommand[] { s1TrgContSour, s1SrcFuncMode, s1SrcFuncShap, s1SrcVoltRangAuto, s1SrcVoltRangAutoLlimMin, s1SrcVoltImm, s1SrcVoltStar, s1SrcVoltStop, s1SrcVoltPoin,
					s1SrcVoltModeSwe, s1SrcSweSpac, s1SrcSweSta, s1SrcSweRang, s1SensCurrProt, s1ArmTranCoun, s1TrigTranCoun};
			// The sync block is added only when a distinct sync channel exists. Otherwise the sync
			// commands would redo the primary channel.
			if (!SyncSmu.Channel.Equals(SmuIv.Channel.Null) && !PrimSmu.Channel.Equals(SyncSmu.Channel))
				AddToFrame(commands, SyncSmu.Channel.FrameIndex,
					new SmuIv.ICommand[] { s2TrgContSour, s2SrcFuncMode, s2SrcFuncShap, s2SrcVoltRangAuto, s2SrcVoltRangAutoLlimMin, s2SrcVoltImm, s2SrcVoltStar, s2SrcVoltStop, s2SrcVoltPoin,
						s2SrcVoltModeSwe, s2SrcSweSpac, s2SrcSweSta, s2SrcSweRang, s2SensCurrProt, s2ArmTranCoun, s2TrigTranCoun });
			return commands;
		}

		protected override CondGroups.SweepMode GetMode()
		{
			return primary.Mode;
		}
		protected override Core.IDescriptor GetLocus()
		{
			return primary.Mode.Locus;
		}
		protected override void SetLocus(Core.IDescriptor value)
		{
			// Returns early when the locus is unchanged, so the existing mode object is kept. Any
			// value other than the double locus selects a single sweep.
			if (primary.Mode.Locus.Equals(value))
				return;
			primary.Mode = CondGroups.LinearSweepMode.Double.Locus.Equals(value) ? CondGroups.LinearSweepMode.Double : CondGroups.LinearSweepMode.Single;
		}
		protected override AppTypes.Series GetScale()
		{
			return SweepScale.Linear;
		}
		/// <summary>
		/// The scale is fixed to linear, so writes are ignored.
		/// </summary>
		protected override void SetScale(AppTypes.Series value)
		{ }
		protected override AppTypes.SeriesSet GetScales()
		{
			return SweepScale.LinearSet;
		}
		protected override int GetStep()
		{
			return primary.Step;
		}
		protected override void SetStep(int value)
		{
			primary.Step = value;
		}
		protected override CondGroups.SmuVsRanging GetPrimRanging()
		{
			return secondary.Ranging;
		}
		protected override void SetPrimRanging(CondGroups.SmuVsRanging value)
		{
			secondary.Ranging = value;
		}
		protected override CondGroups.SmuVsRangingSet GetPrimRangings()
		{
			return PrimTraits.VsRangings;
		}
		protected override Core.IQualifiedDouble GetPrimStart()
		{
			return CreateQualifiedDouble(secondary.Start, GetPrimSourceRange().Resolution);
		}
		protected override void SetPrimStart(Core.IQualifiedDouble value)
		{
			secondary.Start = VerifyPrimSource(value == null ? 0d : value.Value);
		}
		protected override Core.IQualifiedDouble GetPrimStop()
		{
			return CreateQualifiedDouble(secondary.Stop, GetPrimSourceRange().Resolution);
		}
		protected override void SetPrimStop(Core.IQualifiedDouble value)
		{
			secondary.Stop = VerifyPrimSource(value == null ? 1d : value.Value);
		}
		protected override Core.IQualifiedDouble GetPrimCompliance()
		{
			// When power compliance is not off, the value is returned as a plain qualified number
			// with zero resolution. Otherwise it takes the auto-ranging current resolution.
			return !IsPwrCmpOff(secondary.PowerCompliance) ? CreateQualifiedDouble(secondary.Compliance, 0d, false) : PrimTraits.CreateAutoRangingVsValue(secondary.Compliance);
		}
		protected override void SetPrimCompliance(Core.IQualifiedDouble value)
		{
			secondary.Compliance = VerifyPrimCompliance(value == null ? 0.1 : value.Value);
		}
		protected override double GetPrimComplianceLimit()
		{
			// The limit is always taken at the default pulse base of 0, not at the configured
			// base.
			return PrimTraits.GetMaxIPulsePeakForVCompliance(Default.PulseBase);
		}
		protected override Core.IQualifiedDouble GetPrimPowerCompliance()
		{
			return CreatePwrCmp(PrimSmu, secondary.PowerCompliance);
		}
		/// <summary>
		/// Writes are ignored, so `secondary.PowerCompliance` keeps the value it received when the
		/// object was constructed.
		/// </summary>
		protected override void SetPrimPowerCompliance(Core.IQualifiedDouble value)
		{ }
		protected override CondGroups.SmuVsRanging GetSyncRanging()
		{
			return primary.Ranging;
		}
		protected override void SetSyncRanging(CondGroups.SmuVsRanging value)
		{
			primary.Ranging = value;
		}
		protected override CondGroups.SmuVsRangingSet GetSyncRangings()
		{
			return SyncTraits.VsRangings;
		}
		protected override void SetSyncDomain()
		{
			// `offset` and `ratio` come from the base class. The peaks follow the DC endpoints
			// linearly, so any earlier peak values are overwritten.
			primary.PulsePeakStart = offset + ratio * secondary.Start;
			primary.PulsePeakStop = offset + ratio * secondary.Stop;
		}
		protected override CondGroups.SmuVsRange GetSyncSourceRange()
		{
			try {
				// The range must cover the base as well as both peaks. For example, peaks of -2
				// and 1 with a base of 3 select a range for 3. If the configured ranging rejects
				// that level, the code falls back to auto ranging at the channel's maximum
				// voltage.
				var maxV = Math.Max(Math.Abs(primary.PulsePeakStart), Math.Abs(primary.PulsePeakStop));
				return SyncTraits.GetVsRange(primary.Ranging, Math.Max(maxV, Math.Abs(primary.PulseBase)));
			} catch {
				return SyncTraits.GetVsRange(CondGroups.SmuVsRanging.VsAuto, SyncTraits.GetMaxVsFor(Default.PulseBase));
			}
		}
		protected override Core.IQualifiedDouble GetSyncStart()
		{
			return CreateQualifiedDouble(primary.PulsePeakStart, GetSyncSourceRange().Resolution);
		}
		protected override Core.IQualifiedDouble GetSyncStop()
		{
			return CreateQualifiedDouble(primary.PulsePeakStop, GetSyncSourceRange().Resolution);
		}
		protected override Core.IQualifiedDouble GetSyncCompliance()
		{
			return SyncTraits.CreateAutoRangingVsValue(primary.Compliance);
		}
		protected override void SetSyncCompliance(Core.IQualifiedDouble value)
		{
			primary.Compliance = VerifySyncCompliance(value == null ? 0.1 : value.Value);
		}
		protected override Core.IQualifiedDouble GetSyncPowerCompliance()
		{
			// Always reports a power compliance of 0, and `SetSyncPowerCompliance` ignores writes.
			return CreatePwrCmp(SyncSmu, 0d, false);
		}
		protected override void SetSyncPowerCompliance(Core.IQualifiedDouble value)
		{ }

		void SetSyncStart(Core.IQualifiedDouble value)
		{
			// Unlike the Prim setters, this stores the value without a range check, and null
			// becomes 0. The check happens later in `Inspect`.
			primary.PulsePeakStart = value == null ? 0d : value.Value;
		}
		void SetSyncStop(Core.IQualifiedDouble value)
		{
			primary.PulsePeakStop = value == null ? 1d : value.Value;
		}

		CondGroups.SmuVsRange GetPrimSourceRange()
		{
			try {
				// Sizes the primary source range by the larger magnitude of the DC start and stop.
				// If that throws, the code falls back to auto ranging at the maximum voltage for
				// base 0.
				return PrimTraits.GetVsRange(secondary.Ranging, Math.Max(Math.Abs(secondary.Start), Math.Abs(secondary.Stop)));
			} catch {
				return PrimTraits.GetVsRange(CondGroups.SmuVsRanging.VsAuto, PrimTraits.GetMaxVsFor(Default.PulseBase));
			}
		}

		Core.IQualifiedDouble GetPulseBase()
		{
			return CreateQualifiedDouble(primary.PulseBase, GetSyncSourceRange().Resolution);
		}

		void SetPulseBase(Core.IQualifiedDouble value)
		{
			primary.PulseBase = VerifySyncSource(value == null ? Default.PulseBase : value.Value);
		}

		double VerifyPrimSource(double value)
		{
			double maxV = PrimTraits.GetMaxVsFor(Default.PulseBase);
			// The factor allows a relative overshoot of 1e-7, so a maximum of 100 V accepts values
			// up to 100.00001 V. The value is returned unchanged so calls can wrap assignments.
			if (Math.Abs(value) > maxV * 1.0000001)
				throw new Svc.SmuVSrcOutOfRangeException(PrimTraits.Qualifier.Name, maxV);
			return value;
		}

		double VerifyPrimCompliance(double value)
		{
			double maxI = PrimTraits.GetMaxIsFor(Default.PulseBase);
			if (Math.Abs(value) > maxI * 1.0000001)
				throw new Svc.SmuICmpOutOfRangeException(PrimTraits.Qualifier.Name, maxI);
			return value;
		}

		double VerifyPrimPowerCompliance(double value)
		{
			return value;
		}

		double VerifySyncSource(double value)
		{
			double maxV = SyncTraits.GetMaxVsFor(Default.PulseBase);
			if (Math.Abs(value) > maxV * 1.0000001)
				throw new Svc.SmuVSrcOutOfRangeException(SyncTraits.Qualifier.Name, maxV);
			return value;
		}

		double VerifySyncCompliance(double value)
		{
			double maxI = SyncTraits.GetMaxIsFor(Default.PulseBase);
			if (Math.Abs(value) > maxI * 1.0000001)
				throw new Svc.SmuICmpOutOfRangeException(SyncTraits.Qualifier.Name, maxI);
			return value;
		}

		void AssertPrimPowerInRange()
		{
			// A positive power compliance skips the check. Otherwise the current compliance must
			// fit the smaller of the maximum currents allowed at the DC start and at the DC stop.
			if (secondary.PowerCompliance > 0)
				return;

			double lower = Math.Min(PrimTraits.GetMaxIsFor(secondary.Start), PrimTraits.GetMaxIsFor(secondary.Stop));
			if (Math.Abs(secondary.Compliance) > lower * 1.0000001)
				throw new Svc.SmuICmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, lower);
		}

		void AssertSyncPowerInRange()
		{
			double lower = Math.Min(SyncTraits.GetMaxIsFor(primary.PulsePeakStart), SyncTraits.GetMaxIsFor(primary.PulsePeakStop));
			// The sync check also includes the pulse base, because the channel sits at the base
			// between pulses. It does not depend on power compliance.
			lower = Math.Min(lower, SyncTraits.GetMaxIsFor(primary.PulseBase));
			if (Math.Abs(primary.Compliance) > lower * 1.0000001)
				throw new Svc.SmuICmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, lower);
		}

		/// <summary>
		/// Hides the inherited `Default` and adds a pulse base of 0 and a single linear sweep mode.
		/// </summary>
		public new class Default : SmuVSweepIntrinsic.Default
		{
			public const double PulseBase = 0;
			public static readonly CondGroups.LinearSweepMode Mode = CondGroups.LinearSweepMode.Single;
		}

		/// <summary>
		/// Holds the pulsed settings that `ToCommands` sends to the primary SMU. Its `Step` and
		/// `Mode` are also used for the DC channel.
		/// </summary>
		struct Primary
		{
			public CondGroups.SweepMode Mode;
			public CondGroups.SmuVsRanging Ranging;
			public double PulseBase;
			public double PulsePeakStart;
			public double PulsePeakStop;
			public int Step;
			public double Compliance;
			public double PowerCompliance;
		}

		/// <summary>
		/// Holds the DC sweep settings that `ToCommands` sends to the sync SMU, and that the Prim
		/// accessors expose.
		/// </summary>
		struct Secondary
		{
			public CondGroups.SmuVsRanging Ranging;
			public double Start;
			public double Stop;
			public double Compliance;
			public double PowerCompliance;
		}

		Primary primary;
		Secondary secondary;
	}
}
