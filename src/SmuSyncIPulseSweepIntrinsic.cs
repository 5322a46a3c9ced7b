/*
 * Models a current sweep in which one SMU sweeps a pulsed current (base level plus peak start and
 * stop) while a second SMU sweeps a DC current over the same number of points, and turns it into
 * per-frame instrument command lists. All settings live in two private structs: the base class's
 * Prim accessors read and write the secondary struct, while the Sync accessors and PulseBase read
 * and write the primary struct. Inspect brings the stored values to their checked form, rebuilding
 * the pulse peaks from the secondary start and stop through the inherited offset and ratio.
 * ToCommands then builds a pulsed list from the primary struct on PrimSmu's channel and a DC list
 * from the secondary struct on SyncSmu's channel.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using ICommand = Intrinsics.ICommand;
  using Math = System.Math;
  using SmuIsRange = Intrinsics.SmuIsRange;
  using SmuIsRanging = Intrinsics.SmuIsRanging;
  using SmuIsRangingSet = Intrinsics.SmuIsRangingSet;
  using SourCurrImm = Intrinsics.SourCurrImm;
  using SourCurrModeSwe = Intrinsics.SourCurrModeSwe;
  using SourCurrPoin = Intrinsics.SourCurrPoin;
  using SourCurrRangAuto = Intrinsics.SourCurrRangAuto;
  using SourCurrRangAutoLlimMin = Intrinsics.SourCurrRangAutoLlimMin;
  using SourCurrStar = Intrinsics.SourCurrStar;
  using SourCurrStop = Intrinsics.SourCurrStop;
  using SourFuncModeCurr = Intrinsics.SourFuncModeCurr;
  using SourFuncShapDC = Intrinsics.SourFuncShapDC;
  using SourFuncShapPuls = Intrinsics.SourFuncShapPuls;
  using SourFuncTrigContOn = Intrinsics.SourFuncTrigContOn;
  using SourSweRang = Intrinsics.SourSweRang;
  using SourSweSpac = Intrinsics.SourSweSpac;
  using SourSweSta = Intrinsics.SourSweSta;
  using SweepMode = Intrinsics.SweepMode;
  using SweepRangingModes = Intrinsics.SweepRangingModes;
  using SensVoltProt = Intrinsics.SensVoltProt;
  using LinearSweepMode = Intrinsics.LinearSweepMode;
  using ArmTranCoun = Intrinsics.ArmTranCoun;
  using TrigTranCoun = Intrinsics.TrigTranCoun;
  using OutpHcapOff = Intrinsics.OutpHcapOff;
  using Channel = Intrinsics.Channel;

  using Spa.Primitives;
  using Spa.Primitives.ServiceInterface;

  using XmlIgnoreAttribute = System.Xml.Serialization.XmlIgnoreAttribute;

  /// <summary>
  /// Reuses the inherited sweep plumbing (offset, ratio, traits, channels) but keeps its own state
  /// in the primary and secondary structs rather than in base fields, so every overridden getter
  /// and setter below maps onto one of those two structs.
  /// </summary>
  public class SmuSyncIPulseSweepIntrinsic: SmuISweepIntrinsic, ISmuIPulseIntrinsic
  {

    /// <summary>
    /// Extends the inherited defaults with the pulse base level and a single-direction sweep; Mode
    /// is what the parameterless-SMU constructors start from.
    /// </summary>
    public class Default: SmuISweepIntrinsic.Default
    {
      public const double PulseBase = 0.0;

      public static readonly LinearSweepMode Mode = LinearSweepMode.Single;
    }

    public SmuSyncIPulseSweepIntrinsic()
      : this(new VirtualSmu(), null)
    { }

    public SmuSyncIPulseSweepIntrinsic(Smu primSmu)
      : this(primSmu, null)
    { }

    /// <summary>
    /// Seeds both structs with the same starting point: 101 points, 0 to 100e-6 on both sweeps,
    /// compliance 1.0 and power compliance 0.0, with the pulse base left at the struct's zero
    /// value.
    /// </summary>
    public SmuSyncIPulseSweepIntrinsic(Smu primSmu, Smu syncSmu)
      : base(primSmu, syncSmu)
    {
      this.primary.Mode = SmuSyncIPulseSweepIntrinsic.Default.Mode;
      this.primary.Step = 101;
      this.primary.Ranging = this.secondary.Ranging = SmuISweepIntrinsic.Default.Ranging;
      this.primary.PulsePeakStart = this.secondary.Start = 0.0;
      this.primary.PulsePeakStop = this.secondary.Stop = 100e-6;
      this.primary.Compliance = this.secondary.Compliance = 1.0;
      this.primary.PowerCompliance = this.secondary.PowerCompliance = 0.0;
    }

    /// <summary>
    /// Copies settings from a plain current sweep, and each value is set separately so that one
    /// rejected value does not abort the rest. When a setter throws, its catch writes the
    /// hard-coded default into the same struct field that the setter targets.
    /// </summary>
    public SmuSyncIPulseSweepIntrinsic(SmuISweepIntrinsic x)
      : base(x)
    {
      // Any locus other than DoubleLocus, including an unknown one, becomes a single sweep.
      this.primary.Mode = x.Mode.Locus.Equals(SweepMode.DoubleLocus)
                        ? LinearSweepMode.Double
                        : LinearSweepMode.Single
                        ;
      this.primary.Step = x.Step;
      ISmuPrimISweepIntrinsic prim = x;
      try { this.SetPrimRanging(prim.Ranging); } catch { this.secondary.Ranging = SmuISweepIntrinsic.Default.Ranging; }
      try { this.SetPrimStart(prim.Start); } catch { this.secondary.Start = 0.0; }
      try { this.SetPrimStop(prim.Stop); } catch { this.secondary.Stop = 100e-6; }
      try { this.SetPrimCompliance(prim.Compliance); } catch { this.secondary.Compliance = 1.0; }
      // SetPrimPowerCompliance ignores its argument, so x's power compliance is never taken over;
      // secondary.PowerCompliance is replaced with 0.0 only if reading x's value throws.
      try { this.SetPrimPowerCompliance(prim.PowerCompliance); } catch { this.secondary.PowerCompliance = 0.0; }
      ISmuSyncISweepIntrinsic sync = x;
      try { this.SetSyncRanging(sync.Ranging); } catch { this.primary.Ranging = SmuISweepIntrinsic.Default.Ranging; }
      // SetSyncStart and SetSyncStop store the value without a range check. Inspect later
      // overwrites both peaks from the secondary start and stop, so these copied peaks last only
      // until then.
      try { this.SetSyncStart(sync.Start); } catch { this.primary.PulsePeakStart = 0.0; }
      try { this.SetSyncStop(sync.Stop); } catch { this.primary.PulsePeakStop = 100e-6; }
      try { this.SetSyncCompliance(sync.Compliance); } catch { this.primary.Compliance = 1.0; }
    }

    /// <summary>
    /// Backs Clone. Because both fields are structs, assignment copies their numeric fields, so
    /// later changes to the clone's numbers do not reach the source object.
    /// </summary>
    protected SmuSyncIPulseSweepIntrinsic(SmuSyncIPulseSweepIntrinsic x)
      : base(x)
    {
      this.primary = x.primary;
      this.secondary = x.secondary;
    }

    [XmlIgnore]
    public override SmuTraits SyncTraits
    {
      get
      {
        // A new PulsedSmuTraits wrapper is built on every read, so the limits used by the Sync
        // checks and range lookups come from the pulsed view of the sync SMU's traits.
        return new PulsedSmuTraits(base.SyncTraits);
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public DataModels.IQualifiedDouble PulseBase
    {
      // The getter attaches the resolution of the current pulsed source range; the setter rejects
      // a magnitude above the sync source limit before storing it.
      get { return this.GetPulseBase(); }
      set { this.SetPulseBase(value); }
    }

    /// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
    public double PulseBaseIO { get { return this.primary.PulseBase; } set { this.primary.PulseBase = value; } }

    public override object Clone()
    {
      return new SmuSyncIPulseSweepIntrinsic(this);
    }

    /// <summary>
    /// Each value is read back through its getter, so it carries the resolution of the current
    /// source range, then stored and checked, and any exception leaves the values already written
    /// in place. SetSyncDomain has to run before the peak and base checks: it replaces both peaks,
    /// and the pulsed range that GetPulseBase reads depends on those peaks.
    /// </summary>
    public override SmuISweepIntrinsic Inspect()
    {
      this.VerifyPrimSource(this.secondary.Start = this.GetPrimStart().Value);
      this.VerifyPrimSource(this.secondary.Stop = this.GetPrimStop().Value);
      this.VerifyPrimCompliance(this.secondary.Compliance = this.GetPrimCompliance().Value);
      this.AssertPrimPowerInRange();
      this.SetSyncDomain();
      this.VerifySyncSource(this.primary.PulseBase = this.GetPulseBase().Value);
      this.VerifySyncSource(this.primary.PulsePeakStart = this.GetSyncStart().Value);
      this.VerifySyncSource(this.primary.PulsePeakStop = this.GetSyncStop().Value);
      this.VerifySyncCompliance(this.primary.Compliance = this.GetSyncCompliance().Value);
      this.AssertSyncPowerInRange();
      return this;
    }

    public override ICommand[][] ToCommands()
    {
      // Both guards run before any command object exists, so a failing check returns no partial
      // command set.
      this.AssertSyncKeepingResolution();

      double cmpl = this.primary.Compliance;
      SetupIntrinsic.AssertVCmpInRange(cmpl, this.primary.PulsePeakStart, this.primary.PulsePeakStop, this.primary.PulseBase);

      // A double sweep goes out and back, so it needs twice the triggers. For example, Step 101 in
      // Double mode gives 202.
      int triggerCount = this.primary.Step * (this.primary.Mode.Locus == SweepMode.SingleLocus ? 1 : 2);

      var prmSrcTrig = new SourFuncTrigContOn();
      var prmSrcOutp = new OutpHcapOff();
      //---
      var prmSrcFunc = new SourFuncModeCurr();
      var prmSrcShap = new SourFuncShapPuls();
      //---
      var prmSrcRang = new SourCurrRangAuto();
      var prmSrcLlim = new SourCurrRangAutoLlimMin();
      // The immediate level of the pulsed channel is the pulse base, while the start and stop set
      // the pulse peaks.
      var prmSrcLvlB = new SourCurrImm();
      prmSrcLvlB.Source = this.primary.PulseBase;
      var prmSrcLvlS = new SourCurrStar();
      prmSrcLvlS.Start = this.primary.PulsePeakStart;
      var prmSrcLvlP = new SourCurrStop();
      prmSrcLvlP.Stop = this.primary.PulsePeakStop;
      var prmSrcPoin = new SourCurrPoin();
      prmSrcPoin.Points = this.primary.Step;
      var prmSrcSync = new SourCurrModeSwe();
      //---
      var prmSweSpac = new SourSweSpac();
      prmSweSpac.Mode = this.primary.Mode;
      var prmSweStrt = new SourSweSta();
      prmSweStrt.Mode = this.primary.Mode;
      var prmSweRang = new SourSweRang();
      prmSweRang.Mode = SweepRangingModes.Best;
      //---
      var prmSnsProt = new SensVoltProt();
      prmSnsProt.Protection = this.primary.Compliance;
      //---
      var prmTrigAcnt = new ArmTranCoun();
      prmTrigAcnt.Count = 1;
      var prmTrigPcnt = new TrigTranCoun();
      prmTrigPcnt.Count = triggerCount;

      // The DC side mirrors the pulsed side except for its DC shape and its values. It takes its
      // immediate level from its own sweep start, and it reuses primary.Step and triggerCount so
      // that both channels run the same number of points.
      var sbTrigContOn = new SourFuncTrigContOn();
      var sbOutpOff = new OutpHcapOff();
      var sbSrcFunc = new SourFuncModeCurr();
      var sbSrcShap = new SourFuncShapDC();
      var sbSrcRang = new SourCurrRangAuto();
      var sbSrcLlim = new SourCurrRangAutoLlimMin();
      var sbSrcLvlB = new SourCurrImm();
      sbSrcLvlB.Source = this.secondary.Start;
      var sbSrcLvlS = new SourCurrStar();
      sbSrcLvlS.Start = this.secondary.Start;
      var sbSrcLvlP = new SourCurrStop();
      sbSrcLvlP.Stop = this.secondary.Stop;
      var sbSrcPoin = new SourCurrPoin();
      sbSrcPoin.Points = this.primary.Step;
      var sbSrcSync = new SourCurrModeSwe();
      var sbSweStrt = new SourSweSta();
      sbSweStrt.Mode = this.primary.Mode;
      var sbSweSpac = new SourSweSpac();
      sbSweSpac.Mode = this.primary.Mode;
      var sbSweRang = new SourSweRang();
      sbSweRang.Mode = SweepRangingModes.Best;
      var sbSnsProt = new SensVoltProt();
      sbSnsProt.Protection = this.secondary.Compliance;
      var sbTrigAcnt = new ArmTranCoun();
      sbTrigAcnt.Count = 1;
      var sbTrigPcnt = new TrigTranCoun();
      sbTrigPcnt.Count = triggerCount;

      prmSrcTrig.Channel
      = prmSrcOutp.Channel
      = prmSrcFunc.Channel
      = prmSrcShap.Channel
      = prmSrcRang.Channel
      = prmSrcLlim.Channel
      = prmSrcLvlB.Channel
      = prmSrcLvlS.Channel
      = prmSrcLvlP.Channel
      = prmSrcPoin.Channel
      = prmSrcSync.Channel
      = prmSweSpac.Channel
      = prmSweStrt.Channel
      = prmSweRang.Channel
      = prmSnsProt.Channel
      = prmTrigAcnt.Channel
      = prmTrigPcnt.Channel
      = this.PrimSmu.Channel;

      sbTrigContOn.Channel
      = sbOutpOff.Channel
      = sbSrcFunc.Channel
      = sbSrcShap.Channel
      = sbSrcRang.Channel
      = sbSrcLlim.Channel
      = sbSrcLvlB.Channel
      = sbSrcLvlS.Channel
      = sbSrcLvlP.Channel
      = sbSrcPoin.Channel
      = sbSrcSync.Channel
      = sbSweSpac.Channel
      = sbSweStrt.Channel
      = sbSweRang.Channel
      = sbSnsProt.Channel
      = sbTrigAcnt.Channel
      = sbTrigPcnt.Channel
      = this.SyncSmu.Channel;

      // Results are indexed by channel frame index in an array of four slots; slots that no
      // channel uses stay null.
      ICommand[][] commands = new ICommand[4][];
      ICommand[][] commands_prim = commands;
      int commands_prim_frameIndex = this.PrimSmu.Channel.FrameIndex;
      // The array order, not the creation order above, sets the order in which the commands
      // appear. Output-off and function mode come after the sweep and protection settings.
      commands_prim[commands_prim_frameIndex] = new ICommand[]{
                                                                prmSrcTrig,
                                                                prmSrcShap,
                                                                prmSrcRang,
                                                                prmSrcLlim,
                                                                prmSrcLvlB,
                                                                prmSrcLvlS,
                                                                prmSrcLvlP,
                                                                prmSrcPoin,
                                                                prmSrcSync,
                                                                prmSweSpac,
                                                                prmSweStrt,
                                                                prmSweRang,
                                                                prmSnsProt,
                                                                prmSrcOutp,
                                                                prmSrcFunc,
                                                                prmTrigAcnt,
                                                                prmTrigPcnt
                                                              };
      // The DC list is added only for a real second channel. When SyncSmu has no channel, or
      // shares PrimSmu's channel, only the pulsed list is returned.
      if (!this.SyncSmu.Channel.Equals(Channel.Null)
       && !this.PrimSmu.Channel.Equals(this.SyncSmu.Channel))
      {
        ICommand[][] commands_sync = commands;
        int commands_sync_frameIndex = this.SyncSmu.Channel.FrameIndex;
        // This goes through AddToFrame rather than a direct assignment like the pulsed list above.
        AddToFrame(commands_sync, commands_sync_frameIndex, new ICommand[]{
                                                                  sbTrigContOn,
                                                                  sbSrcShap,
                                                                  sbSrcRang,
                                                                  sbSrcLlim,
                                                                  sbSrcLvlB,
                                                                  sbSrcLvlS,
                                                                  sbSrcLvlP,
                                                                  sbSrcPoin,
                                                                  sbSrcSync,
                                                                  sbSweSpac,
                                                                  sbSweStrt,
                                                                  sbSweRang,
                                                                  sbSnsProt,
                                                                  sbOutpOff,
                                                                  sbSrcFunc,
                                                                  sbTrigAcnt,
                                                                  sbTrigPcnt
                                                                });
      }
      return commands;
    }

    protected override SweepMode GetMode()
    {
      return this.primary.Mode;
    }

    protected override DataModels.IDescriptor GetLocus()
    {
      return this.primary.Mode.Locus;
    }

    /// <summary>
    /// The early return keeps the current mode object when the locus is unchanged. Otherwise only
    /// the Double locus selects Double, and any other descriptor falls back to Single.
    /// </summary>
    protected override void SetLocus(DataModels.IDescriptor value)
    {
      if (this.primary.Mode.Locus.Equals(value))
        return;
      this.primary.Mode = LinearSweepMode.Double.Locus.Equals(value)
                        ? LinearSweepMode.Double
                        : LinearSweepMode.Single
                        ;
    }

    /// <summary>
    /// The scale is fixed: GetScale and GetScales report linear only, and SetScale below ignores
    /// its argument.
    /// </summary>
    protected override Series GetScale()
    {
      return SweepScale.Linear;
    }

    protected override void SetScale(Series value)
    { // 変更不可
    }

    protected override SeriesSet GetScales()
    {
      return SweepScale.LinearSet;
    }

    protected override int GetStep()
    {
      return this.primary.Step;
    }

    protected override void SetStep(int value)
    {
      this.primary.Step = value;
    }

    /// <summary>
    /// The Prim ranging, start, stop, compliance and power compliance all live in the secondary
    /// struct.
    /// </summary>
    protected override SmuIsRanging GetPrimRanging()
    {
      return this.secondary.Ranging;
    }

    protected override void SetPrimRanging(SmuIsRanging value)
    {
      this.secondary.Ranging = value;
    }

    protected override SmuIsRangingSet GetPrimRangings()
    {
      return this.PrimTraits.IsRangings;
    }

    protected override DataModels.IQualifiedDouble GetPrimStart()
    {
      // The resolution comes from the range picked for the larger of the two secondary sweep
      // magnitudes.
      return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Start, this.GetPrimSourceRange().Resolution);
    }

    protected override void SetPrimStart(DataModels.IQualifiedDouble value)
    {
      // A null value becomes 0.0. The value is range-checked before it is stored, so a rejected
      // value leaves the old start in place.
      this.secondary.Start = this.VerifyPrimSource(value == null ? 0.0 : value.Value);
    }

    protected override DataModels.IQualifiedDouble GetPrimStop()
    {
      return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Stop, this.GetPrimSourceRange().Resolution);
    }

    protected override void SetPrimStop(DataModels.IQualifiedDouble value)
    {
      this.secondary.Stop = this.VerifyPrimSource(value == null ? 100e-6 : value.Value);
    }

    /// <summary>
    /// When power compliance is active, the value is returned with resolution 0.0 and the false
    /// flag. Otherwise the traits wrap it as an auto-ranging voltage.
    /// </summary>
    protected override DataModels.IQualifiedDouble GetPrimCompliance()
    {
      if (!SetupIntrinsic.IsPwrCmpOff(this.secondary.PowerCompliance))
        return SetupIntrinsic.CreateQualifiedDouble(this.secondary.Compliance, 0.0, false);

      return this.PrimTraits.CreateAutoRangingVsValue(this.secondary.Compliance);
    }

    protected override void SetPrimCompliance(DataModels.IQualifiedDouble value)
    {
      this.secondary.Compliance = this.VerifyPrimCompliance(value == null ? 1.0 : value.Value);
    }

    protected override double GetPrimComplianceLimit()
    {
      // The limit is the maximum voltage the primary SMU allows at zero current.
      return this.PrimTraits.GetMaxVsFor(0.0);
    }

    protected override DataModels.IQualifiedDouble GetPrimPowerCompliance()
    {
      return SetupIntrinsic.CreatePwrCmp(this.PrimSmu, this.secondary.PowerCompliance);
    }

    protected override void SetPrimPowerCompliance(DataModels.IQualifiedDouble value)
    { // 変更不可
    }

    /// <summary>
    /// The Sync ranging, peaks and compliance all live in the primary struct.
    /// </summary>
    protected override SmuIsRanging GetSyncRanging()
    {
      return this.primary.Ranging;
    }

    protected override void SetSyncRanging(SmuIsRanging value)
    {
      this.primary.Ranging = value;
    }

    protected override SmuIsRangingSet GetSyncRangings()
    {
      return this.SyncTraits.IsRangings;
    }

    /// <summary>
    /// Maps the DC sweep onto the pulse peaks linearly. For example, offset 0, ratio 2 and a
    /// secondary start of 10e-6 give a pulse peak start of 20e-6.
    /// </summary>
    protected override void SetSyncDomain()
    {
      this.primary.PulsePeakStart = this.offset + this.ratio * this.secondary.Start;
      this.primary.PulsePeakStop = this.offset + this.ratio * this.secondary.Stop;
    }

    /// <summary>
    /// The range is sized to the largest magnitude among peak start, peak stop and base. For
    /// example, -50e-6, 20e-6 and 0 give 50e-6. If that lookup throws, the method falls back to the
    /// auto-ranged pulsed range for the maximum current at 0 V.
    /// </summary>
    protected override SmuIsRange GetSyncSourceRange()
    {
      try
      {
        double max = Math.Max(Math.Abs(this.primary.PulsePeakStart), Math.Abs(this.primary.PulsePeakStop));
        return this.SyncTraits.GetPulsedIsRange(this.primary.Ranging, Math.Max(max, Math.Abs(this.primary.PulseBase)));
      }
      catch
      {
        return this.SyncTraits.GetPulsedIsRange(SmuIsRanging.IsAuto, this.SyncTraits.GetMaxIsFor(0.0));
      }
    }

    protected override DataModels.IQualifiedDouble GetSyncStart()
    {
      return SetupIntrinsic.CreateQualifiedDouble(this.primary.PulsePeakStart, this.GetSyncSourceRange().Resolution);
    }

    protected override DataModels.IQualifiedDouble GetSyncStop()
    {
      return SetupIntrinsic.CreateQualifiedDouble(this.primary.PulsePeakStop, this.GetSyncSourceRange().Resolution);
    }

    protected override DataModels.IQualifiedDouble GetSyncCompliance()
    {
      // Unlike GetPrimCompliance, there is no power-compliance branch: the value is always wrapped
      // as auto-ranging.
      return this.SyncTraits.CreateAutoRangingVsValue(this.primary.Compliance);
    }

    protected override void SetSyncCompliance(DataModels.IQualifiedDouble value)
    {
      this.primary.Compliance = this.VerifySyncCompliance(value == null ? 1.0: value.Value);
    }

    protected override DataModels.IQualifiedDouble GetSyncPowerCompliance()
    {
      return SetupIntrinsic.CreatePwrCmp(this.SyncSmu, 0.0, false); // Power compliance not supported for SYNC SMU!
    }

    protected override void SetSyncPowerCompliance(DataModels.IQualifiedDouble value)
    { // 変更不可
    }

    /// <summary>
    /// Unlike SetPrimStart, this stores the value without a check. It is called only from the
    /// conversion constructor, and Inspect verifies the peaks afterwards.
    /// </summary>
    private void SetSyncStart(DataModels.IQualifiedDouble value)
    {
      this.primary.PulsePeakStart = value == null ? 0.0 : value.Value;
    }

    private void SetSyncStop(DataModels.IQualifiedDouble value)
    {
      this.primary.PulsePeakStop = value == null ? 100e-6 : value.Value;
    }

    /// <summary>
    /// Uses the non-pulsed range table of the primary traits and falls back to auto ranging at the
    /// maximum current for 0 V if the lookup throws.
    /// </summary>
    private SmuIsRange GetPrimSourceRange()
    {
      try
      {
        double range = Math.Max(Math.Abs(this.secondary.Start), Math.Abs(this.secondary.Stop));
        return this.PrimTraits.GetIsRange(this.secondary.Ranging, range);
      }
      catch
      {
        return this.PrimTraits.GetIsRange(SmuIsRanging.IsAuto, this.PrimTraits.GetMaxIsFor(0.0));
      }
    }

    private DataModels.IQualifiedDouble GetPulseBase()
    {
      return SetupIntrinsic.CreateQualifiedDouble(this.primary.PulseBase, this.GetSyncSourceRange().Resolution);
    }

    private void SetPulseBase(DataModels.IQualifiedDouble value)
    {
      this.primary.PulseBase = this.VerifySyncSource(value == null ? 0.0 : value.Value);
    }

    /// <summary>
    /// The factor 1.0000001 accepts values up to a relative 1e-7 above the limit, so a value equal
    /// to the limit after rounding is not rejected. For example, a limit of 0.1 accepts magnitudes
    /// up to 0.10000001.
    /// </summary>
    private double VerifyPrimSource(double value)
    {
      double lim = this.PrimTraits.GetMaxIsFor(0.0);
      if (Math.Abs(value) > lim * 1.0000001)
        throw new SmuISrcOutOfRangeException(this.PrimTraits.Qualifier.Name, lim);
      return value;
    }

    private double VerifyPrimCompliance(double value)
    {
      double lim = this.PrimTraits.GetMaxVsFor(0.0);
      if (Math.Abs(value) > lim * 1.0000001)
        throw new SmuVCmpOutOfRangeException(this.PrimTraits.Qualifier.Name, lim);
      return value;
    }

    /// <summary>
    /// Passes the value through unchanged, with no limit applied.
    /// </summary>
    private double VerifyPrimPowerCompliance(double value)
    {
      return value;
    }

    /// <summary>
    /// The same limit, the maximum pulse base current at 0 V compliance, is applied to the base and
    /// to both peaks.
    /// </summary>
    private double VerifySyncSource(double value)
    {
      double limit = this.SyncTraits.GetMaxIPulseBaseForVCompliance(0.0);
      if (Math.Abs(value) > limit * 1.0000001)
        throw new SmuISrcOutOfRangeException(this.SyncTraits.Qualifier.Name, limit);
      return value;
    }

    private double VerifySyncCompliance(double value)
    {
      // Pulsed compliance is bounded by the voltage compliance limit at a pulse peak of 0.
      double limit = this.SyncTraits.GetMaxVComplianceForIPulsePeak(0.0);
      if (Math.Abs(value) > limit * 1.0000001)
        throw new SmuVCmpOutOfRangeException(this.SyncTraits.Qualifier.Name, limit);
      return value;
    }

    /// <summary>
    /// Skipped when power compliance is positive. Otherwise the compliance must fit the smaller of
    /// the voltage limits at the sweep's start and stop currents. For example, limits of 40 and 20
    /// cap the compliance at 20.
    /// </summary>
    private void AssertPrimPowerInRange()
    {
      if (this.secondary.PowerCompliance > 0.0)
        return;
      double vSource = Math.Min(
        this.PrimTraits.GetMaxVsFor(this.secondary.Start),
        this.PrimTraits.GetMaxVsFor(this.secondary.Stop)
      );
      if (Math.Abs(this.secondary.Compliance) > vSource * 1.0000001)
        throw new SmuVCmpOutOfPowerRangeException(this.PrimTraits.Qualifier.Name, vSource);
    }

    private void AssertSyncIPulsePolarityConsistency()
    {
    }

    /// <summary>
    /// Always runs, since the pulsed side has no power compliance, and it includes the pulse base,
    /// so the compliance must fit the smallest voltage limit among base, peak start and peak stop.
    /// </summary>
    private void AssertSyncPowerInRange()
    {
      double vSource = Math.Min(
        this.SyncTraits.GetMaxVsFor(this.primary.PulsePeakStart),
        this.SyncTraits.GetMaxVsFor(this.primary.PulsePeakStop)
      );
      vSource = Math.Min(vSource, this.SyncTraits.GetMaxVsFor(this.primary.PulseBase));
      if (Math.Abs(this.primary.Compliance) > vSource * 1.0000001)
        throw new SmuVCmpOutOfPowerRangeException(this.SyncTraits.Qualifier.Name, vSource);
    }

    /// <summary>
    /// Holds the pulsed sweep: sweep mode and point count for both channels, the pulsed ranging,
    /// the base and peak currents, and the pulsed voltage compliance.
    /// </summary>
    private struct Primary
    {
      public SweepMode Mode;
      public SmuIsRanging Ranging;
      public double PulseBase;
      public double PulsePeakStart;
      public double PulsePeakStop;
      public int Step;
      public double Compliance;
      public double PowerCompliance;
    }

    /// <summary>
    /// Holds the DC sweep's ranging, start and stop currents, voltage compliance and power
    /// compliance, where a positive power compliance turns off the primary power check.
    /// </summary>
    private struct Secondary
    {
      public SmuIsRanging Ranging;
      public double Start;
      public double Stop;
      public double Compliance;
      public double PowerCompliance;
    }

    /// <summary>
    /// Read and written by the Sync accessors, PulseBase and PulseBaseIO; ToCommands sends its
    /// values to PrimSmu's channel.
    /// </summary>
    private Primary primary;
    /// <summary>
    /// Read and written by the Prim accessors; ToCommands sends its values to SyncSmu's channel.
    /// </summary>
    private Secondary secondary;
  }
}
