/*
 * Holds the primary-side settings of an IV sweep in which several SMU channels sweep in parallel:
 * a sequence of per-channel range setups that share one sweep mode, scale, step count, stop
 * condition, post-sweep output and bias-retention switch. Scale and mode are kept in step, since a
 * linear series selects a linear sweep mode and an exponential series selects a log mode, keeping
 * the single/double locus. Every scale change is pushed into the channels through UpdateScale.
 * With an exponential scale, the step count is derived from the channels' start and stop values
 * rather than set by the user. SetUp presets and inspects the channels, recalculates the step,
 * sends each channel, then sends the sweep condition. XmlSerializer persists only the members not
 * marked XmlIgnore, chiefly the *IO properties.
 */
using System.Xml.Serialization;

using QD = Agilent.B1500.DataModels.IQualifiedDouble;
using IQD = Agilent.B1500.DataModels.IntegralQualifiedDouble;
using IV = Agilent.B1500.DataModels.InvalidValidityQualifier;
using Agilent.B1500.DataModels;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
  /// <summary>
  /// 各チャネルを並行してスイープする IV 測定の主チャネルの Setup クラスを提供します。
  /// </summary>
  public class PrimaryMultiChannelIvSweepSetup : Setup, IPrimaryMultiChannelIvSweepSetup, IPostOutputSetup {
    /// <summary>
    /// 既定値を表します。
    /// </summary>
    public class Default {
      /// <summary>
      /// スイープポイント数の既定値を表します。
      /// </summary>
      public const int Step = 101;
      /// <summary>
      /// スイープモードの既定値を表します。
      /// </summary>
      public static readonly Intrinsics.SweepMode Mode = Intrinsics.SweepMode.LinearSingle;
      /// <summary>
      /// スケールの既定値を表します。
      /// </summary>
      public static readonly Series Scale = SweepScale.Linear;
    }
    /// <summary>
    /// Bounds applied by ClipStep, so a stored step that went through SetStep(int) lies in 1..2500.
    /// </summary>
    private const int MinStep = 1;
    private const int MaxStep = 2500;
    /// <summary>
    /// Suggested point counts returned by Steps; they do not limit what SetStep accepts.
    /// </summary>
    private static readonly IQD[] typicalSteps = new IQD[] { new IQD(1), new IQD(11), new IQD(51), new IQD(101), new IQD(501), new IQD(1001) };
    private SmuIvSweepRangeSetupSequence sequence;
    private Intrinsics.SweepMode mode;
    private Series scale;
    private int step;
    private SweepCondition sweepCondition;
    private Intrinsics.Switch biasRetention;

    /// <summary>
    /// PrimaryMultiChannelIvSweepSetup を構築する。
    /// </summary>
    public PrimaryMultiChannelIvSweepSetup()
      : this(new NullSetupContext()) {}

    /// <summary>
    /// 指定された既定値生成子を用いて PrimaryMultiChannelIvSweepSetup を構築する。
    /// </summary>
    /// <param name="context">既定値の生成のために用いる上下限テーブルをもつ既定値生成子。</param>
    public PrimaryMultiChannelIvSweepSetup(ISetupContext context)
      : base(context) {
      sequence = new SmuIvSweepRangeSetupSequence();
      mode = Default.Mode;
      scale = Default.Scale;
      step = Default.Step;
      sweepCondition = new SweepCondition();
      biasRetention = Intrinsics.Switch.Off;
      // Gives the freshly built channels the default scale, so they agree with the scale field
      // from the start.
      sequence.UpdateScale(scale);
    }

    /// <summary>
    /// 指定されたSMUシーケンスと既定値生成子を用いて PrimaryMultiChannelIvSweepSetup を構築する。
    /// </summary>
    /// <param name="sequence">SMU設定シーケンス。</param>
    /// <param name="context">既定値の生成のために用いる上下限テーブルをもつ既定値生成子。</param>
    protected PrimaryMultiChannelIvSweepSetup(ISetupContext context, SmuIvSweepRangeSetupSequence sequence)
      : base(context) {
      Throw.ForNull(sequence);
      this.sequence = sequence;
      mode = Default.Mode;
      scale = Default.Scale;
      step = Default.Step;
      sweepCondition = new SweepCondition();
      biasRetention = Intrinsics.Switch.Off;
      this.sequence.UpdateScale(scale);
    }

    /// <summary>
    /// Setup の新しいインスタンスを生成する。このインスタンスは指定されたオブジェクトと同等のコピーである。
    /// </summary>
    /// <param name="x">コピーの基となる Setup。</param>
    protected PrimaryMultiChannelIvSweepSetup(PrimaryMultiChannelIvSweepSetup x)
      : base(x) {
      // The sequence and sweep condition are cloned, so editing the copy's channels or stop
      // condition leaves the source untouched; the other fields are assigned directly.
      sequence = (SmuIvSweepRangeSetupSequence)x.sequence.Clone();
      mode = x.mode;
      scale = x.scale;
      step = x.step;
      sweepCondition = (SweepCondition)x.sweepCondition.Clone();
      biasRetention = x.biasRetention;
    }

    #region IPrimaryMultiChannelIvSweepSetup メンバ

    /// <summary>
    /// SMU設定シーケンスを取得する。
    /// </summary>
    [XmlIgnore]
    ISmuIvSweepRangeSetupSequence IPrimaryMultiChannelIvSweepSetup.Sequence {
      get { return sequence; }
    }

    /// <summary>
    /// SMU設定シーケンスを取得する。
    /// </summary>
    [XmlIgnore]
    public SmuIvSweepRangeSetupSequence Sequence {
      get { return sequence; }
    }

    /// <summary>
    /// SMU設定シーケンスをSMU設定配列で取得または設定するためのプロパティである。
    /// </summary>
    [XmlArrayItem(typeof(SmuIvSweepRangeSetup))]
    public virtual SmuIvSweepRangeSetup[] SetupSequenceIO {
      get { return sequence.ToArray(); }
      set {
        // Goes through the overridable CreateSequence, so a subclass can supply its own sequence
        // type, and the new channels are then told the current scale.
        sequence = CreateSequence(value);
        sequence.UpdateScale(scale);
      }
    }

    /// <summary>
    /// スイープモードを取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor Locus {
      get { return GetLocus(); }
      // Only switches between Single and Double within the current linear or log family; it never
      // changes linear to log.
      set { SetLocus(value); }
    }

    /// <summary>
    /// 使用可能なスイープモードを取得する。
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet Loci {
      get { return GetLoci(); }
    }

    /// <summary>
    /// スイープモードをコード値で取得または設定する。
    /// </summary>
    public int LocusCode { get { return GetLocusCode(); } set { SetLocusCode(value); } }

    /// <summary>
    /// スケールを取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor Scale {
      get { return GetScale(); }
      set { SetScale(value); }
    }

    /// <summary>
    /// スケールに設定可能な値を取得する。
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet Scales {
      get { return GetScales(); }
    }

    /// <summary>
    /// スケールを取得または設定する。
    /// </summary>
    [XmlElement(typeof(Decadal10Series))]
    [XmlElement(typeof(LinearSeries))]
    public Series ScaleIO {
      get { return scale; }
      // value is statically a Series, so this resolves to SetScale(Series): the scale and channels
      // change but mode is left as it is, unlike the Scale setter.
      set { SetScale(value); }
    }

    /// <summary>
    /// スイープポイント数を取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IQualifiedDouble Step {
      get { return GetStep(); }
      // Ignored in log mode or for null; otherwise rounded and clipped, so 100.6 becomes 101 and 0
      // becomes 1.
      set { SetStep(value); }
    }

    /// <summary>
    /// スイープポイント数に設定可能な値を取得する。
    /// </summary>
    [XmlIgnore]
    public IQualifiedDouble[] Steps {
      get { return typicalSteps; }
    }

    /// <summary>
    /// スイープポイント数を取得または設定する。
    /// </summary>
    [XmlIgnore]
    public int StepCount {
      get { return GetStepCount(); }
      // Uses the int overload, which clips but does not check the mode; with an exponential scale
      // the next RecalcStep replaces the value.
      set { SetStep(value); }
    }

    /// <summary>
    /// スイープポイント数に整数を直接指定する場合に使用するプロパティを取得または設定する。
    /// </summary>
    public int StepIO {
      get { return step; }
      // Assigned as given, without rounding or clipping.
      set { step = value; }
    }

    /// <summary>
    /// 総サンプリング数を取得する
    /// </summary>
    [XmlIgnore]
    public int SampleCount {
      // The recalculated step times the mode's coefficient; for example, 101 steps with a
      // coefficient of 2 give 202 samples.
      get { return GetStepCount() * mode.SampleCountCoeff; }
    }

    /// <summary>
    /// スイープ終了条件を取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor StopCondition {
      // Passing PowerCompliant lets the sweep condition choose among conditions according to
      // whether any channel has a power compliance.
      get { return sweepCondition.GetCondition(PowerCompliant); }
      set { sweepCondition.SetCondition(value); }
    }

    /// <summary>
    /// 設定可能なスイープ終了条件のセットを取得する。
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet StopConditions {
      get { return sweepCondition.GetConditions(PowerCompliant); }
    }

    /// <summary>The stop condition by name, the form XmlSerializer keeps.</summary>
    public string StopConditionIO { get { return StopCondition.Name; } set { StopCondition = SweepCondition.FindStopCondition(value); } }

    /// <summary>
    /// 以降の出力設定を取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor PostOutput {
      get { return GetPostOutput(); }
      // A null value is treated as StartValue rather than rejected.
      set { SetPostOutput((value == null) ? Intrinsics.PostSweepOutput.StartValue : value); }
    }

    /// <summary>
    /// 設定可能な以降の出力のセットを取得する。
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet PostOutputs {
      get { return Intrinsics.PostSweepOutput.Set; }
    }

    /// <summary>The output after the sweep by name, the form XmlSerializer keeps.</summary>
    public string PostOutputIO { get { return PostOutput.Name; } set { PostOutput = DescriptorFinder.Find(value, PostOutputs); } }

    /// <summary>
    /// ビアス保持オプションを取得または設定する。
    /// </summary>
    [XmlIgnore]
    public virtual IDescriptor BiasRetention {
      get { return GetBiasRetention(); }
      // A null value is treated as Off rather than rejected.
      set { SetBiasRetention((value == null) ? Intrinsics.Switch.Off : value); }
    }

    /// <summary>
    /// ビアス保持オプションに設定可能な値を取得する。
    /// </summary>
    [XmlIgnore]
    public IDescriptorSet BiasRetentions {
      get { return Intrinsics.Switch.Set; }
    }

    /// <summary>
    /// ビアス保持オプションを取得または設定するための論理型インターフェイスである。
    /// </summary>
    public bool BiasRetentive {
      get { return (this.biasRetention == Intrinsics.Switch.On); }
      set { biasRetention = value ? Intrinsics.Switch.On : Intrinsics.Switch.Off; }
    }

    /// <summary>
    /// パワーコンプライアンス設定されているか取得する。
    /// </summary>
    [XmlIgnore]
    public bool PowerCompliant {
      get {
        // True as soon as any channel has power compliance; an empty sequence gives false.
        for (int i = 0; i < sequence.Count; i++) {
          if (sequence[i].PowerCompliant) return true;
        }
        return false;
      }
    }

    #endregion // IPrimaryMultiChannelIvSweepSetup メンバ

    /// <summary>
    /// Setup のコピーのインスタンスを生成する。
    /// </summary>
    /// <returns>Setup のコピーのインスタンス。</returns>
    public override object Clone() {
      return new PrimaryMultiChannelIvSweepSetup(this);
    }

    /// <summary>
    /// Setup の内容を検査する。
    /// </summary>
    public void Inspect() {
      // Inspection runs first against the current mode, then the step is refreshed for an
      // exponential scale.
      InspectSequence();
      RecalcStep();
    }

    /// <summary>
    /// ソース値の設定可能範囲を制限する。掃引モード、スケール、ステップに依存して設定可能なソース値の範囲を、
    /// それぞれのチャネルごとに制限する。
    /// </summary>
    public void ConfineSourceRange() {
      for (int i = 0; i < sequence.Count; i++) {
        sequence[i].ConfineSourceRange();
      }
    }

    /// <summary>
    /// 使用可能な測定戻り値情報を収集する。
    /// </summary>
    /// <param name="collection">測定戻り値情報を収集する DatumDescriptorSet。</param>
    public void CollectData(DatumDescriptorSet collection) {
      Throw.ForNull(collection);
      for (int i = 0; i < sequence.Count; i++) {
        sequence[i].CollectData(collection);
      }
    }

    /// <summary>
    /// 使用可能な測定戻り値情報をひとつ目のチャネルから収集する。
    /// </summary>
    /// <param name="collection">測定戻り値情報を収集する DatumDescriptorSet。</param>
    public void CollectFirstSweepData(DatumDescriptorSet collection) {
      Throw.ForNull(collection);
      sequence[0].CollectData(collection);
    }

    /// <summary>
    /// 与えられた選択に基づいて，測定戻り値をセットする ChannelDataGeneratorSet を生成する。
    /// </summary>
    /// <param name="selection">将来的に得られる可能性のある測定戻り値の選択を表したもの。</param>
    /// <returns>測定戻り値をセットする ChannelDataGeneratorSet。</returns>
    public ChannelDataGeneratorSet SelectData(DatumDescriptorSet selection) {
      Throw.ForNull(selection);
      // The step is refreshed first, so every generator is built with the same current mode and
      // step.
      RecalcStep();
      ChannelDataGeneratorSet datagenset = new ChannelDataGeneratorSet();
      for (int i = 0; i < sequence.Count; i++) {
        ChannelDataGenerator datagen = sequence[i].SelectDatum(selection, mode, step);
        if (datagen != null) {
          // A failed Add is reported as a duplicate datum name, carrying the name of the generator
          // that clashed.
          try {
            datagenset.Add(datagen);
          } catch(ArgumentException) {
            throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException( datagen.DatumDscr.Name );
          }
        }
      }
      return datagenset;
    }

    /// <summary>
    /// Check the parameter of the setting of this, and No change at normal parameter.If there is NaN in the parameter, then
    /// it is replaced to the default parameter passed as the argument. You should call after
    /// editing to set almighty first.
    /// </summary>
    /// <param name="context">既定値の生成のために用いる上下限テーブル。</param>
    public override void Preset(ISetupContext context) {
      base.Preset(context);
      // The channels are preset with the Context property, not with the context argument.
      Preset();
    }

    #region ISetup メンバ

    /// <summary>
    /// 現在の設定をハードウェアに送出する。
    /// </summary>
    public override void SetUp() {
      // The order matters: NaN values are filled in before inspection, and the step is
      // recalculated from the inspected start and stop values before each channel is sent with the
      // shared mode and step.
      Preset();
      InspectSequence();
      RecalcStep();
      for (int i = 0; i < sequence.Count; i++) {
        SmuIvSweepRangeSetup setup = sequence[i];
        setup.PrimarySetUp(mode, step);
      }
      // The sweep condition goes last and uses PowerCompliant, which is read from the channels
      // just sent.
      sweepCondition.SetUp(Context, PowerCompliant);
    }

    #endregion ISetup メンバ

    /// <summary>
    /// 現在のスイープ条件をハードウェアに送出し、指定された出力順序をそのまま返す。
    /// </summary>
    /// <param name="outputOrder">以降出力の出力順序。</param>
    /// <returns>指定された出力順序。</returns>
    public int SetUp(int outputOrder) {
      // Same preparation as SetUp(), but only the sweep condition is sent and no channel is set
      // up; outputOrder passes through unchanged.
      Preset();
      InspectSequence();
      RecalcStep();
      sweepCondition.SetUp(Context, PowerCompliant);
      return outputOrder;
    }

    #region ISpecificPropertyRelays メンバ

    /// <summary>
    /// 現在の掃引モードが指数掃引かを取得する。
    /// </summary>
    /// <returns>現在の掃引モードが指数掃引ならtrue、それ以外はfalse。</returns>
    protected bool IsLogSweepMode() {
      return mode is Intrinsics.LogSweepMode;
    }

    /// <summary>
    /// スイープポイント数を取得する。
    /// </summary>
    /// <returns>ステップ。</returns>
    protected IQualifiedDouble GetStepForLinearSweepMode() {
      return new IntegralQualifiedDouble(step);
    }

    /// <summary>
    /// スイープポイント数を設定する。
    /// </summary>
    /// <param name="value">ステップ</param>
    protected void SetStepForLinearSweepMode(IQualifiedDouble value) {
      if (value == null) return;
      // Rounds to the nearest integer before clipping to MinStep..MaxStep.
      SetStep((int)Math.Round(value.Value));
    }

    #endregion // ISpecificPropertyRelays メンバ

    private IDescriptor GetLocus() {
      return mode.Locus;
    }

    private void SetLocus(IDescriptor value) {
      // Returns early when the locus is unchanged; if mode is neither linear nor log, nothing
      // changes.
      if (Equals(mode.Locus, value)) return;
      if (mode is Intrinsics.LinearSweepMode) {
        mode = Equals(Intrinsics.LinearSweepMode.Double.Locus, value) ? Intrinsics.LinearSweepMode.Double : Intrinsics.LinearSweepMode.Single;
      } else if (mode is Intrinsics.LogSweepMode) {
        mode = Equals(Intrinsics.LogSweepMode.Double.Locus, value) ? Intrinsics.LogSweepMode.Double : Intrinsics.LogSweepMode.Single;
      }
    }

    private int GetLocusCode() {
      return mode.Code;
    }

    private void SetLocusCode( int value ) {
      // Replaces the mode as decoded, which can switch between linear and log without touching
      // scale.
      mode = Intrinsics.SweepMode.Decode( value ); 
    }

    private IDescriptorSet GetLoci() {
      return Intrinsics.SweepMode.Loci;
    }

    private IDescriptor GetScale() {
      return scale;
    }

    private void SetScale(IDescriptor value) {
      // Keeps the current Single/Double locus while switching the mode family to match the series
      // kind; any other descriptor, including null, falls back to a linear single sweep with a
      // linear scale.
      if (value is LinearSeries) {
        mode = Equals(Intrinsics.LinearSweepMode.Double.Locus, mode.Locus) ? Intrinsics.LinearSweepMode.Double : Intrinsics.LinearSweepMode.Single;
        SetScale((Series)(value as Series));
      } else if (value is ExponentialSeries) {
        mode = Equals(Intrinsics.LogSweepMode.Double.Locus, mode.Locus) ? Intrinsics.LogSweepMode.Double : Intrinsics.LogSweepMode.Single;
        SetScale((Series)(value as Series));
      } else {
        mode = Intrinsics.LinearSweepMode.Single;
        SetScale(SweepScale.Linear);
      }
      RecalcStep();
    }

    private void SetScale(Series value) {
      scale = value;
      // Channels must learn the new scale, because their ranges depend on it.
      sequence.UpdateScale(value);
      // For an exponential scale this derives the step from the channels; for a linear scale it
      // changes nothing.
      RecalcStep();
    }

    private IDescriptorSet GetScales() {
      return SweepScale.Set;
    }

    private IQualifiedDouble GetStep() {
      if (!(mode is Intrinsics.LogSweepMode)) {
        return GetStepForLinearSweepMode();
      } else {
        return GetStepForLogSweepMode();
      }
    }

    private IQualifiedDouble GetStepForLogSweepMode() {
      // In log mode the count is always derived, and the result is qualified as invalid; the Step
      // setter ignores log mode.
      RecalcStep();
      return new IQD(step, new IV());
    }

    private int GetStepCount() {
      RecalcStep();
      return step;
    }

    private void SetStep(IQualifiedDouble value) {
      // Returns without a change in log mode, so a user value cannot override the derived count.
      if (value == null || mode is Intrinsics.LogSweepMode) return;
      SetStepForLinearSweepMode(value);
    }

    private int ClipStep(int value) {
      // For example, 0 becomes 1, 3000 becomes 2500, and 101 stays 101.
      return Math.Max(MinStep, Math.Min(MaxStep, value));
    }

    private void SetStep(int value) {
      step = ClipStep(value);
    }

    private IDescriptor GetPostOutput() {
      return sweepCondition.PostSweepOutput;
    }

    private void SetPostOutput(IDescriptor value) {
      // Matches by IndexOf and stores the set's own element, so only members of
      // PostSweepOutput.Set are kept; anything else throws.
      int index = Intrinsics.PostSweepOutput.Set.IndexOf( value );
      if(index < 0) {
        throw new Spa.Primitives.ServiceInterface.PostOutputOutOfOptionsException( value, Intrinsics.PostSweepOutput.Set );
      }
      sweepCondition.PostSweepOutput = Intrinsics.PostSweepOutput.Set[index];
    }

    private IDescriptor GetBiasRetention() {
      return biasRetention;
    }

    private void SetBiasRetention(IDescriptor value) {
      // Same pattern as SetPostOutput: the value must be in Switch.Set, and the set's element is
      // stored.
      int index = Intrinsics.Switch.Set.IndexOf( value );
      if(index < 0) {
        throw new Spa.Primitives.ServiceInterface.BiasRetentionOutOfOptionsException( value, Intrinsics.Switch.Set );
      }
      biasRetention = Intrinsics.Switch.Set[index];
    }

    /// <summary>
    /// 入力設定範囲の配列から SmuIvSweepRangeSetupSequence を生成する。
    /// </summary>
    /// <param name="setups">入力設定範囲の配列。</param>
    /// <returns>指定された入力設定範囲の配列をもとに生成された SmuIvSweepRangeSetupSequence。</returns>
    protected virtual SmuIvSweepRangeSetupSequence CreateSequence(SmuIvSweepRangeSetup[] setups) { 
      return new SmuIvSweepRangeSetupSequence(setups);
    }

    private void InspectSequence() {
      for(int i = 0; i < sequence.Count; i++) {
        // Each channel is checked against the shared mode.
        sequence[i].Inspect(mode);
      }
    }

    private void RecalcStep() {
      ExponentialSeries exponential = scale as ExponentialSeries;
      // Only an exponential scale drives the step; a linear scale keeps the user's value.
      if (exponential != null) { 
        // The maximum over channels is clipped; an empty sequence gives 0, which becomes 1.
        SetStep(RecalcStep(exponential));
      }
    }

    private int RecalcStep(ExponentialSeries exponential) {
      int ret = 0;
      for (int i = 0; i < sequence.Count; i++) {
        // The widest channel sets the shared count; for example, channels needing 21 and 41 points
        // give 41.
        ret = Math.Max(ret, exponential.CalcSampleCount(sequence[i].Sweep.Start.Value, sequence[i].Sweep.Stop.Value));
      }
      return ret;
    }

    private void Preset() {
      // Fills unset channel values from the context's limit tables.
      sequence.Preset(Context);
    }

  }
}
