/*
 * Models a voltage pulse sweep on a primary SMU, optionally paired with a secondary SMU that
 * sweeps a DC voltage alongside it, and turns those settings into per-channel instrument commands.
 * The settings live in two private structs plus a scale field, and the overridden Get/Set methods
 * reach them for the inherited SmuVSweepIntrinsic properties, checking voltages and currents
 * against the channel traits as they store them. Changing the scale or either peak recomputes the
 * step count when the scale is exponential. Inspect writes back each value in its qualified form,
 * rederives the secondary endpoints from the primary peaks and checks compliance against the power
 * limits. ToCommands reads the fields as they stand, so Inspect's changes reach the commands only
 * if it ran first.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  /// <summary>
  /// spec: 7.6.5.1.1:SmuPrimVPulseSweepIntrinsic
  /// </summary>
  [Serializable]
  public class SmuPrimVPulseSweepIntrinsic : SmuVSweepIntrinsic, ISmuVPulseIntrinsic
  {
    /// <summary>
    /// Step bounds applied by ClipStep: a requested 0 becomes 1 and 3000 becomes 2500.
    /// </summary>
    private const int MinStep = 1;
    private const int MaxStep = 2500;

    /// <summary>
    /// Primary-SMU settings; Primary is a struct, so copying this field copies the values.
    /// </summary>
    private Primary primary;
    /// <summary>
    /// Secondary-SMU settings; Inspect overwrites Start and Stop through SetSyncDomain.
    /// </summary>
    private Secondary secondary;
    /// <summary>
    /// Current sweep scale; its runtime type (LinearSeries or ExponentialSeries) decides the mode
    /// family and whether RecalcStep changes the step.
    /// </summary>
    private Series scale;


    #region Default値

    /// <summary>
    /// Provides for the special values of SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    public class Default : SmuVSweepIntrinsic.Default
    {
      /// <summary>
      /// Pulse base used when no other value is given; SetPulseBase falls back to the same 0.0 on
      /// null.
      /// </summary>
      public const double PulseBase = 0.0;

      /// <summary>
      /// Initial sweep mode, linear and single, matching the default linear scale below.
      /// </summary>
      public static readonly LinearSweepMode Mode = LinearSweepMode.Single;
      public static readonly Series Scale = SweepScale.Linear;
    }

    #endregion


    #region 設定値

    /// <summary>
    /// 主SMUの設定値を保持します。
    /// </summary>
    private struct Primary
    {
      /// <summary>
      /// Holds both the locus (single or double) and the family (linear or log); ToCommands uses
      /// the locus to double the trigger count.
      /// </summary>
      public SweepMode Mode;
      public SmuVsRanging Ranging;
      public double PulseBase;
      public double PulsePeakStart;
      public double PulsePeakStop;
      /// <summary>
      /// Point count per sweep direction, also used as the secondary point count in ToCommands.
      /// </summary>
      public int Step;
      /// <summary>
      /// Peak current compliance, checked by VerifyPrimCompliance and against the power limit by
      /// AssertPrimPowerInRange.
      /// </summary>
      public double Compliance;
      public double PowerCompliance;
    }

    /// <summary>
    /// 連携SMUの設定値を保持します。
    /// </summary>
    private struct Secondary
    {
      /// <summary>
      /// Ranging mode that GetSyncSourceRange uses to pick the secondary voltage range.
      /// </summary>
      public SmuVsRanging Ranging;
      public double Start;
      public double Stop;
      /// <summary>
      /// Current compliance; GetSyncCompliance reports it differently depending on whether
      /// PowerCompliance is off.
      /// </summary>
      public double Compliance;
      /// <summary>
      /// Power compliance; a value above zero makes AssertSyncPowerInRange skip its current check.
      /// </summary>
      public double PowerCompliance;
    }

    #endregion


    #region 構築

    /// <summary>
    /// Instances a SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    public SmuPrimVPulseSweepIntrinsic() : this(new VirtualSmu(), null) { }

    /// <summary>
    /// Instances a SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    /// <param name="primSmu">主SMU。</param>
    public SmuPrimVPulseSweepIntrinsic(Smu primSmu) : this(primSmu, null) { }

    /// <summary>
    /// Instances a SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    /// <param name="primSmu">主SMU。</param>
    /// <param name="syncSmu">連携SMU。</param>
    public SmuPrimVPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
      : base(primSmu, syncSmu)
    {
      // Defaults mirror the fallbacks used by the null branches of the setters below: start 0 V,
      // stop 1 V, compliance 0.1 A.
      primary.Mode = Default.Mode;
      primary.Step = 101;

      primary.Ranging = secondary.Ranging = Default.Ranging;
      primary.PulsePeakStart = secondary.Start = 0.0;
      primary.PulsePeakStop = secondary.Stop = 1.0;
      primary.Compliance = secondary.Compliance = .1;
      primary.PowerCompliance = secondary.PowerCompliance = 0.0;

      // Set directly rather than through SetScale, so RecalcStep does not run and Step stays at
      // 101.
      scale = Default.Scale;
    }

    /// <summary>
    /// Instances a SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    public SmuPrimVPulseSweepIntrinsic(SmuVSweepIntrinsic x) : base(x)
    {
      // スッ飛ばし可能な例外は飛ばしたコンストラクタを作りたい。
      primary.Mode = x.Mode.Locus.Equals(SweepMode.DoubleLocus) ?
        LinearSweepMode.Double : LinearSweepMode.Single;

      // The scale field is still null here, so the RecalcStep calls made by SetPrimStart and
      // SetPrimStop below leave this copied step unchanged.
      primary.Step = x.Step;

      // Each value goes through its verifying setter; if the setter throws, the field falls back
      // to the default so an out-of-range value in x does not abort the conversion.
      ISmuPrimVSweepIntrinsic px = x;
      try { SetPrimRanging(px.Ranging); } catch { primary.Ranging = Default.Ranging; }
      try { SetPrimStart(px.Start); } catch { primary.PulsePeakStart = 0.0; }
      try { SetPrimStop(px.Stop); } catch { primary.PulsePeakStop = 1.0; }
      try { SetPrimCompliance(px.Compliance); } catch { primary.Compliance = .1; }

      // The secondary start and stop use the private non-verifying setters, and Inspect later
      // replaces them through SetSyncDomain.
      ISmuSyncVSweepIntrinsic sx = x;
      try { SetSyncRanging(sx.Ranging); } catch { secondary.Ranging = Default.Ranging; }
      try { SetSyncStart(sx.Start); } catch { secondary.Start = 0.0; }
      try { SetSyncStop(sx.Stop); } catch { secondary.Stop = 1.0; }
      try { SetSyncCompliance(sx.Compliance); } catch { secondary.Compliance = .1; }
      try { SetSyncPowerCompliance(sx.PowerCompliance); } catch { secondary.PowerCompliance = 0.0; }

      // Assigned after the endpoints because the scale setter's path (SetScale here) picks the
      // mode family from the current locus and, for an exponential scale, derives Step from the
      // peaks already copied.
      Scale = x.Scale;
    }

    /// <summary>
    /// Instances a SmuPrimVPulseSweepIntrinsic from a SmuPrimVPulseSweepIntrinsic.
    /// </summary>
    protected SmuPrimVPulseSweepIntrinsic(SmuPrimVPulseSweepIntrinsic x) : base(x)
    {
      // The struct assignments copy every setting, so later changes to the clone do not reach x.
      primary = x.primary;
      secondary = x.secondary;
      scale = x.scale;
    }

    #endregion


    #region プロパティ

    /// <summary>
    /// Built anew on each access by wrapping the base traits in pulsed traits, so every pulsed
    /// limit below comes from that wrapper.
    /// </summary>
    [XmlIgnore]
    public override SmuTraits PrimTraits { get { return new PulsedSmuTraits(base.PrimTraits); } }

    /// <summary>
    /// Hidden from XML because the qualified form is computed; PulseBaseIO carries the stored
    /// number instead.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public IQualifiedDouble PulseBase { get { return GetPulseBase(); } set { SetPulseBase(value); } }
    /// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
    public double PulseBaseIO { get { return primary.PulseBase; } set { primary.PulseBase = value; } }

    #endregion


    #region Intrinsic

    /// <summary>
    /// Returns a copy of the set up intrinsic.
    /// </summary>
    /// <returns></returns>
    public override object Clone() { return new SmuPrimVPulseSweepIntrinsic(this); }

    /// <summary>
    /// Inspects whether the set up intrinsic is available in the system.
    /// </summary>
    /// <returns></returns>
    public override SmuVSweepIntrinsic Inspect()
    {
      // The base comes first, then the peaks, so that each stored value is replaced by the value
      // its qualified getter returns before it is checked; the getters' resolution depends on the
      // base and both peaks.
      VerifyPrimBase(primary.PulseBase = GetPulseBase().Value);
      VerifyPrimPeak(primary.PulsePeakStart = GetPrimStart().Value);
      VerifyPrimPeak(primary.PulsePeakStop = GetPrimStop().Value);
      VerifyPrimCompliance(primary.Compliance = GetPrimCompliance().Value);
      // Runs after the compliance is written back, so the power check uses the normalized
      // compliance.
      AssertPrimPowerInRange();

      // Without a secondary channel there is nothing left to check.
      if (SyncSmu.Channel.Equals(Channel.Null)) { return this; }

      // Rederives the secondary endpoints from the primary peaks before they are verified, so
      // earlier calls to SetSyncStart and SetSyncStop do not survive Inspect.
      SetSyncDomain();

      VerifySyncSource(secondary.Start = GetSyncStart().Value);
      VerifySyncSource(secondary.Stop = GetSyncStop().Value);
      VerifySyncCompliance(secondary.Compliance = GetSyncCompliance().Value);
      VerifySyncPowerCompliance(secondary.PowerCompliance = GetSyncPowerCompliance().Value);
      // Skipped inside when a positive power compliance is set.
      AssertSyncPowerInRange();

      return this;
    }

    /// <summary>
    /// Generates the command set to set up the intrinsic.
    /// </summary>
    /// <returns></returns>
    public override ICommand[][] ToCommands()
    {
      // Largest swing from the base to either peak; for example, a base of 0.5 V with peaks at 0 V
      // and 2 V gives max(0.5, 1.5) = 1.5 V, which is then checked against the compliance's lower
      // limit.
      double max = Math.Max(
        Math.Abs((primary.PulsePeakStart - primary.PulseBase)),
        Math.Abs((primary.PulsePeakStop - primary.PulseBase))
      );
      SetupIntrinsic.AssertICmpKeepingLowerLimit(max, primary.Compliance);

      AssertPrimKeepingResolution();
      // A double sweep runs the points out and back, so 101 steps produce 202 triggers; a single
      // sweep keeps 101.
      int count = primary.Step * (primary.Mode.Locus == SweepMode.SingleLocus ? 1 : 2);

      SourFuncTrigContOn primTrigCont = new SourFuncTrigContOn();
      SourFuncModeVolt primFuncModeVolt = new SourFuncModeVolt();
      SourFuncShapPuls primFuncShapPuls = new SourFuncShapPuls();
      SourVoltRangAuto primVoltRangeAuto = new SourVoltRangAuto();
      SourVoltRangAutoLlimMin primVoltLowerRange = new SourVoltRangAutoLlimMin();
      // The primary's immediate level is the pulse base, and the sweep runs between the two peaks.
      SourVoltImm primVoltImm = new SourVoltImm(); primVoltImm.Source = primary.PulseBase;
      SourVoltStar primVoltStar = new SourVoltStar(); primVoltStar.Start = primary.PulsePeakStart;
      SourVoltStop primVoltStop = new SourVoltStop(); primVoltStop.Stop = primary.PulsePeakStop;
      // The secondary uses the same point count and trigger count as the primary, so both channels
      // step together.
      SourVoltPoin primVoltPoin = new SourVoltPoin(); primVoltPoin.Points = primary.Step;
      SourVoltModeSwe primVoltModeSwe = new SourVoltModeSwe();
      SourSweSpac primSweSpac = new SourSweSpac();
      primSweSpac.Mode = primary.Mode;
      SourSweSta primSweSta = new SourSweSta();
      primSweSta.Mode = primary.Mode;
      SourSweRang primSweRang = new SourSweRang();
      primSweRang.Mode = SweepRangingModes.Fixed;
      SensCurrProt primCurrProt = new SensCurrProt();
      primCurrProt.Protection = primary.Compliance;
      ArmTranCoun primTranArmCoun = new ArmTranCoun(); primTranArmCoun.Count = 1;
      TrigTranCoun primTrigCoun = new TrigTranCoun(); primTrigCoun.Count = count;

      SourFuncTrigContOn syncTrigCont = new SourFuncTrigContOn();
      SourFuncModeVolt syncFuncModeVolt = new SourFuncModeVolt();
      // The secondary is sourced as DC while the primary is pulsed.
      SourFuncShapDC syncFuncShapDC = new SourFuncShapDC();
      SourVoltRangAuto syncVoltRangeAuto = new SourVoltRangAuto();
      SourVoltRangAutoLlimMin syncVoltLowerRange = new SourVoltRangAutoLlimMin();
      // The secondary starts at its sweep start because it has no separate base level.
      SourVoltImm syncVoltImm = new SourVoltImm(); syncVoltImm.Source = secondary.Start;
      SourVoltStar syncVoltStar = new SourVoltStar(); syncVoltStar.Start = secondary.Start;
      SourVoltStop syncVoltStop = new SourVoltStop(); syncVoltStop.Stop = secondary.Stop;
      SourVoltPoin syncVoltPoin = new SourVoltPoin(); syncVoltPoin.Points = primary.Step;
      SourVoltModeSwe syncVoltModeSwe = new SourVoltModeSwe();
      SourSweSta syncSweSta = new SourSweSta();
      syncSweSta.Mode = primary.Mode;
      SourSweSpac syncSweSpac = new SourSweSpac();
      syncSweSpac.Mode = primary.Mode;
      SourSweRang syncSweRang = new SourSweRang();
      syncSweRang.Mode = SweepRangingModes.Fixed;
      SensCurrProt syncCurrProt = new SensCurrProt();
      syncCurrProt.Protection = secondary.Compliance;
      ArmTranCoun syncTranArmCoun = new ArmTranCoun(); syncTranArmCoun.Count = 1;
      TrigTranCoun syncTrigCoun = new TrigTranCoun(); syncTrigCoun.Count = count;

      // Every primary command targets the primary channel.
      primTrigCont.Channel = primFuncModeVolt.Channel = primFuncShapPuls.Channel =
        primVoltRangeAuto.Channel = primVoltLowerRange.Channel =
        primVoltImm.Channel = primVoltStar.Channel = primVoltStop.Channel = primVoltPoin.Channel =
        primVoltModeSwe.Channel = primSweSpac.Channel = primSweSta.Channel = primSweRang.Channel =
        primCurrProt.Channel = primTranArmCoun.Channel = primTrigCoun.Channel = PrimSmu.Channel;

      // Every secondary command targets the secondary channel, which may be Channel.Null; those
      // commands are then not added.
      syncTrigCont.Channel = syncFuncModeVolt.Channel = syncFuncShapDC.Channel =
        syncVoltRangeAuto.Channel = syncVoltLowerRange.Channel =
        syncVoltImm.Channel = syncVoltStar.Channel = syncVoltStop.Channel = syncVoltPoin.Channel =
        syncVoltModeSwe.Channel = syncSweSpac.Channel = syncSweSta.Channel = syncSweRang.Channel =
        syncCurrProt.Channel = syncTranArmCoun.Channel = syncTrigCoun.Channel = SyncSmu.Channel;

      // Single  : FUNC:CONT =ON
      // Double  : Last FUNC:CONT =ON
      ICommand[][] commands = new ICommand[4][];
      // The array has four slots, and each command list lands in the slot given by its channel's
      // frame index.
      AddToFrame(commands, PrimSmu.Channel.FrameIndex, new ICommand[] // PrimSMU
        {
          primTrigCont, primFuncShapPuls,
          primVoltRangeAuto, primVoltLowerRange,
          primVoltImm, primVoltStar, primVoltStop, primVoltPoin,
          primVoltModeSwe, primSweSpac, primSweSta, primSweRang,
          primCurrProt, primFuncModeVolt, primTranArmCoun, primTrigCoun
        });
      // The secondary list is added only when a secondary channel exists and differs from the
      // primary one; sharing a channel leaves only the primary list.
      if (!SyncSmu.Channel.Equals(Channel.Null) && !PrimSmu.Channel.Equals(SyncSmu.Channel))
        AddToFrame(commands, SyncSmu.Channel.FrameIndex, new ICommand[] // SyncSMU
        {
          syncTrigCont, syncFuncShapDC,
          syncVoltRangeAuto, syncVoltLowerRange,
          syncVoltImm, syncVoltStar, syncVoltStop, syncVoltPoin,
          syncVoltModeSwe, syncSweSpac, syncSweSta, syncSweRang,
          syncCurrProt, syncFuncModeVolt, syncTranArmCoun, syncTrigCoun
        });
      return commands;
    }

    #endregion


    #region ISmuSweepIntrinsic

    /// <summary>
    /// The mode carries both the locus and the linear or log family.
    /// </summary>
    protected override SweepMode GetMode() { return primary.Mode; }

    protected override IDescriptor GetLocus() { return primary.Mode.Locus; }

    protected override void SetLocus(IDescriptor value)
    {
      // An unchanged locus returns at once, so the current mode family is kept.
      if (primary.Mode.Locus.Equals(value)) { return; }

      // Any locus other than double selects single, and the mode family follows the current
      // scale.
      if (scale is ExponentialSeries)
      {
        primary.Mode = LogSweepMode.Double.Locus.Equals(value) ?
          LogSweepMode.Double : LogSweepMode.Single;
        return;
      }
      primary.Mode = LinearSweepMode.Double.Locus.Equals(value) ?
        LinearSweepMode.Double : LinearSweepMode.Single;
    }

    protected override Series GetScale() { return scale; }

    /// <summary>
    /// The locus is kept when the family changes: for example, a linear double sweep switched to an
    /// exponential scale becomes a log double sweep.
    /// </summary>
    protected override void SetScale(Series value)
    {
      if (value is LinearSeries)
      {
        primary.Mode = LinearSweepMode.Double.Locus.Equals(primary.Mode.Locus) ?
          LinearSweepMode.Double : LinearSweepMode.Single;
        scale = value;
      }
      else if (value is ExponentialSeries)
      {
        primary.Mode = LogSweepMode.Double.Locus.Equals(primary.Mode.Locus) ?
          LogSweepMode.Double : LogSweepMode.Single;
        scale = value;
      }
      else
      {
        // Any other series type is replaced by the linear scale with a single sweep.
        primary.Mode = LinearSweepMode.Single;
        scale = SweepScale.Linear;
      }

      // For an exponential scale this recomputes Step from the peaks; for a linear one Step is
      // left as it was.
      RecalcStep();
    }

    /// <summary>
    /// The choices offered are always the fixed SweepScale set, whatever the channel.
    /// </summary>
    protected override SeriesSet GetScales() { return SweepScale.Set; }

    protected override int GetStep() { return primary.Step; }

    /// <summary>
    /// Clamps into [MinStep, MaxStep] by taking the minimum with the top bound and then the maximum
    /// with the bottom bound.
    /// </summary>
    private int ClipStep(int value) { return Math.Max(MinStep, Math.Min(MaxStep, value)); }
    protected override void SetStep(int value) { primary.Step = ClipStep(value); }

    /// <summary>
    /// Returns the ranging mode for the primary SMU.
    /// </summary>
    /// <returns></returns>
    protected override SmuVsRanging GetPrimRanging() { return primary.Ranging; }

    /// <summary>
    /// Gives the primary SMU a ranging mode.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetPrimRanging(SmuVsRanging value) { primary.Ranging = value; }

    /// <summary>
    /// Returns the ranging mode set for the primary SMU.
    /// </summary>
    /// <returns></returns>
    protected override SmuVsRangingSet GetPrimRangings() { return PrimTraits.VsRangings; }

    /// <summary>
    /// Returns the primary sweeping start.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetPrimStart()
    {
      // The resolution comes from the primary source range, which depends on the base and both
      // peaks, so changing any of them can change how this start is qualified.
      return SetupIntrinsic.CreateQualifiedDouble(primary.PulsePeakStart,
        GetPrimSourceRange().Resolution);
    }

    /// <summary>
    /// Gives the primary sweeping start.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetPrimStart(IQualifiedDouble value)
    {
      // A null value means 0 V; the value is checked before it is stored, so a rejected value
      // leaves the old start in place.
      primary.PulsePeakStart = VerifyPrimPeak(value == null ? 0.0 : value.Value);
      // Keeps Step in line with the new start when the scale is exponential.
      RecalcStep();
    }

    /// <summary>
    /// Returns the primary sweeping stop.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetPrimStop()
    {
      return SetupIntrinsic.CreateQualifiedDouble(primary.PulsePeakStop,
        GetPrimSourceRange().Resolution);
    }

    /// <summary>
    /// Gives the primary sweeping stop.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetPrimStop(IQualifiedDouble value)
    {
      // A null value means 1 V; the value is checked before it is stored and the step is then
      // recalculated.
      primary.PulsePeakStop = VerifyPrimPeak(value == null ? 1.0 : value.Value);
      RecalcStep();
    }

    /// <summary>
    /// Returns the primary current compliance.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetPrimCompliance()
    {
      // Qualified through the pulsed traits' auto-ranging current value.
      return PrimTraits.CreateAutoRangingPulsedIsValue(primary.Compliance);
    }

    /// <summary>
    /// Sets the primary current compliance.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetPrimCompliance(IQualifiedDouble value)
    {
      // A null value means 0.1 A; the value is checked against the pulsed peak current limit at 0
      // V.
      primary.Compliance = VerifyPrimCompliance(value == null ? 0.1 : value.Value);
    }

    /// <summary>
    /// Returns the limit of the primary compliance.
    /// </summary>
    /// <returns></returns>
    protected override double GetPrimComplianceLimit()
    {
      // The limit is the pulsed peak current allowed at 0 V, the same one VerifyPrimCompliance
      // uses.
      return PrimTraits.GetMaxIPulsePeakForVCompliance(0.0);
    }

    /// <summary>
    /// Returns the primary power compliance.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetPrimPowerCompliance()
    {
      // Always built from 0.0 with the flag false, whatever the primary's PowerCompliance field
      // holds; the matching setter ignores its input.
      return SetupIntrinsic.CreatePwrCmp(PrimSmu, 0.0, false);
    }

    /// <summary>
    /// Sets the primary power compliance.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetPrimPowerCompliance(IQualifiedDouble value) { /* N/A */ }

    /// <summary>
    /// Returns the ranging mode for the secondary SMU.
    /// </summary>
    /// <returns></returns>
    protected override SmuVsRanging GetSyncRanging() { return secondary.Ranging; }

    /// <summary>
    /// Gives the secondary SMU a ranging mode.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetSyncRanging(SmuVsRanging value) { secondary.Ranging = value; }

    /// <summary>
    /// Returns the ranging mode set for the second SMU.
    /// </summary>
    /// <returns></returns>
    protected override SmuVsRangingSet GetSyncRangings() { return SyncTraits.VsRangings; }

    /// <summary>
    /// Synchronizes the Y-Value ranges of the primary and secondary SMUs.
    /// </summary>
    protected override void SetSyncDomain()
    {
      // The secondary follows the primary peaks linearly through the inherited offset and ratio:
      // with offset 0.5 and ratio 2, peaks of 0 V and 1 V give a secondary sweep from 0.5 V to 2.5
      // V.
      secondary.Start = offset + ratio * primary.PulsePeakStart;
      secondary.Stop = offset + ratio * primary.PulsePeakStop;
    }

    /// <summary>
    /// Returns the voltage source range set to secondary SMU.
    /// </summary>
    /// <returns></returns>
    protected override SmuVsRange GetSyncSourceRange()
    {
      // The range is picked for the larger absolute endpoint, so a sweep from -3 V to 2 V uses 3
      // V.
      try
      {
        double max = Math.Max(Math.Abs(secondary.Start), Math.Abs(secondary.Stop));
        return SyncTraits.GetVsRange(secondary.Ranging, max);
      }
      catch
      {
        // If the traits reject that choice, auto ranging at the maximum voltage for 0 A is used
        // instead, so the getters below still get a resolution.
        return SyncTraits.GetVsRange(SmuVsRanging.VsAuto, SyncTraits.GetMaxVsFor(0.0));
      }
    }

    /// <summary>
    /// Returns the secondary sweeping start.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetSyncStart()
    {
      return SetupIntrinsic.CreateQualifiedDouble(secondary.Start,
        GetSyncSourceRange().Resolution);
    }

    /// <summary>
    /// Returns the secondary sweeping stop.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetSyncStop()
    {
      return SetupIntrinsic.CreateQualifiedDouble(secondary.Stop,
        GetSyncSourceRange().Resolution);
    }

    /// <summary>
    /// Returns the secondary current compliance.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetSyncCompliance()
    {
      // While power compliance is on, the current compliance is returned with zero resolution
      // instead of through auto ranging.
      if (!SetupIntrinsic.IsPwrCmpOff(secondary.PowerCompliance))
      {
        // it doesn't matter if synchron would be resolution zero !
        return SetupIntrinsic.CreateQualifiedDouble(secondary.Compliance, 0.0, false);
      }

      return SyncTraits.CreateAutoRangingIsValue(secondary.Compliance);
    }

    /// <summary>
    /// Gives the secondary current compliance.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetSyncCompliance(IQualifiedDouble value)
    {
      secondary.Compliance = VerifySyncCompliance(value == null ? 0.1 : value.Value);
    }

    /// <summary>
    /// Returns the secondary power compliance.
    /// </summary>
    /// <returns></returns>
    protected override IQualifiedDouble GetSyncPowerCompliance()
    {
      // Qualified from the stored power compliance for the secondary channel.
      return SetupIntrinsic.CreatePwrCmp(SyncSmu, secondary.PowerCompliance);
    }

    /// <summary>
    /// Sets the secondary power compliance.
    /// </summary>
    /// <param name="value"></param>
    protected override void SetSyncPowerCompliance(IQualifiedDouble value)
    {
      // A null value means 0.0; VerifySyncPowerCompliance passes every value through unchanged.
      secondary.PowerCompliance = VerifySyncPowerCompliance(value == null ? 0.0 : value.Value);
    }

    #endregion


    /// <summary>
    /// Stores without verification; VerifySyncSource checks the value only when Inspect runs, after
    /// SetSyncDomain has replaced it.
    /// </summary>
    private void SetSyncStart(IQualifiedDouble value)
    {
      secondary.Start = (value == null ? 0.0 : value.Value);
    }

    /// <summary>
    /// A null value means 1 V; like the start, the stop is stored without verification.
    /// </summary>
    private void SetSyncStop(IQualifiedDouble value)
    {
      secondary.Stop = (value == null ? 1.0 : value.Value);
    }

    /// <summary>
    /// 主SMUの電圧ソースレンジの取得を行います。
    /// </summary>
    /// <returns></returns>
    private SmuVsRange GetPrimSourceRange()
    {
      try
      {
        // The range must cover the base as well as both peaks: peaks of -2 V and 5 V with a 1 V
        // base select a range for 5 V.
        double peak = Math.Max(Math.Abs(primary.PulsePeakStart), Math.Abs(primary.PulsePeakStop));
        return PrimTraits.GetVsRange(primary.Ranging, Math.Max(peak, Math.Abs(primary.PulseBase)));
      }
      catch
      {
        // If the traits reject that choice, auto ranging at the maximum voltage for 0 A is used,
        // so the qualified getters still get a resolution.
        return PrimTraits.GetVsRange(SmuVsRanging.VsAuto, PrimTraits.GetMaxVsFor(0.0));
      }
    }

    /// <summary>
    /// PulseBaseを取得します。
    /// </summary>
    /// <returns></returns>
    private IQualifiedDouble GetPulseBase()
    {
      // Shares its resolution with the peaks because all three use the same source range.
      return SetupIntrinsic.CreateQualifiedDouble(primary.PulseBase,
        GetPrimSourceRange().Resolution);
    }

    /// <summary>
    /// PulseBaseを設定します。
    /// </summary>
    /// <param name="value"></param>
    private void SetPulseBase(IQualifiedDouble value)
    {
      // A null value means 0 V; the base is checked against the pulse-base limit before it is
      // stored.
      primary.PulseBase = VerifyPrimBase(value == null ? 0.0 : value.Value);
    }

    /// <summary>
    /// カレントステップを再計算します。
    /// </summary>
    private void RecalcStep()
    {
      // Only an exponential scale derives the step count from the two peaks.
      ExponentialSeries exp = scale as ExponentialSeries;
      if (exp != null)
      {
        primary.Step = exp.CalcSampleCount(primary.PulsePeakStart, primary.PulsePeakStop);
      }
    }

    /// <summary>
    /// Vベースの値を検証します。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private double VerifyPrimBase(double value)
    {
      // V limit
      double limit = PrimTraits.GetMaxVPulseBaseForICompliance(0.0);
      // The factor 1.0000001 lets a value a hair over the limit through: with a 10 V limit,
      // 10.000001 V still passes.
      if (Math.Abs(value) > limit * 1.0000001)
      {
        throw new SmuVSrcOutOfRangeException(PrimTraits.Qualifier.Name, limit);
      }

      return value;
    }

    /// <summary>
    /// パルスの頂点のVの値を検証します。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private double VerifyPrimPeak(double value)
    {
      // V limit
      double limit = PrimTraits.GetMaxVPulsePeakForICompliance(0.0);
      // Peaks are checked against the pulse-peak voltage limit at 0 A, which is separate from the
      // base limit.
      if (Math.Abs(value) > limit * 1.0000001)
      {
        throw new SmuVSrcOutOfRangeException(PrimTraits.Qualifier.Name, limit);
      }

      return value;
    }

    /// <summary>
    /// パルスの頂点のIの値を検証します。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private double VerifyPrimCompliance(double value)
    {
      // I limit
      double limit = PrimTraits.GetMaxIPulsePeakForVCompliance(0.0);
      // Uses the same pulsed peak current limit at 0 V as GetPrimComplianceLimit.
      if (Math.Abs(value) > limit * 1.0000001)
      {
        throw new SmuICmpOutOfRangeException(PrimTraits.Qualifier.Name, limit);
      }

      return value;
    }

    /// <summary>
    /// 連携SMUのVの値を検証します。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private double VerifySyncSource(double value)
    {
      // V limit
      double limit = SyncTraits.GetMaxVsFor(0.0);
      // The secondary is DC, so its plain maximum voltage at 0 A is the limit.
      if (Math.Abs(value) > limit * 1.0000001)
      {
        throw new SmuVSrcOutOfRangeException(SyncTraits.Qualifier.Name, limit);
      }

      return value;
    }

    /// <summary>
    /// 連携SMUのIの値を検証します。
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private double VerifySyncCompliance(double value)
    {
      // I limit
      double limit = SyncTraits.GetMaxIsFor(0.0 /* for display */);
      // The limit is the plain maximum current at 0 V; a larger magnitude throws a compliance
      // range exception.
      if (Math.Abs(value) > limit * 1.0000001)
      {
        throw new SmuICmpOutOfRangeException(SyncTraits.Qualifier.Name, limit);
      }

      return value;
    }

    /// <summary>
    /// Accepts any value as given, including negative ones.
    /// </summary>
    private double VerifySyncPowerCompliance(double value) { return value; }

    /// <summary>
    /// パルスの頂点のPowerの値とIの値の間にコンフリクト無しを検証します。
    /// 頂点の値は最大値で検証します。
    /// </summary>
    private void AssertPrimPowerInRange()
    {
      // The limit is the smallest current allowed at any of the three voltages the primary
      // reaches, so the compliance must hold at the worst point; for example, limits of 0.1, 0.05
      // and 0.1 A give 0.05 A.
      double limit = Math.Min(PrimTraits.GetMaxIsFor(primary.PulsePeakStart),
                              PrimTraits.GetMaxIsFor(primary.PulsePeakStop));
      limit = Math.Min(limit, PrimTraits.GetMaxIsFor(primary.PulseBase));

      // Compared by magnitude with the same small tolerance as the Verify methods.
      if (Math.Abs(primary.Compliance) > limit * 1.0000001)
      {
        throw new SmuICmpOutOfPowerRangeException(PrimTraits.Qualifier.Name, limit);
      }
    }

    /// <summary>
    /// 連携SMUのVの値とIの値の間にコンフリクト無しを検証します。
    /// 頂点の値は最大値で検証します。
    /// </summary>
    private void AssertSyncPowerInRange()
    {
      // A positive power compliance bypasses the current check; zero or a negative value still
      // runs it.
      if (secondary.PowerCompliance > 0.0) { return; }

      // The limit is the smaller of the currents allowed at the two secondary endpoints, taken
      // from SyncTraits for the start and from SyncSmu.Traits for the stop.
      double limit = Math.Min(SyncTraits.GetMaxIsFor(secondary.Start),
                              SyncSmu.Traits.GetMaxIsFor(secondary.Stop));

      // Compared by magnitude with the same tolerance factor as the other checks.
      if (Math.Abs(secondary.Compliance) > limit * 1.0000001)
      {
        throw new SmuICmpOutOfPowerRangeException(SyncTraits.Qualifier.Name, limit);
      }
    }
  }
}
