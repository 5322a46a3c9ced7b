using Agilent.B1500.DataModels;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using System.Collections.Generic;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
  /// <summary>
  /// 矩形パルス印加に関する SMU の性能と、単独動作時の制限事項を表す型を提供します
  /// </summary>
  public class PulsedSmuTraits : SmuTraits {
    /// <summary>
    /// Wrapped traits; every answer not computed from the power-range tables is read from it, and
    /// several normal-mode queries are redirected to its pulsed counterparts.
    /// </summary>
    private SmuTraits x;

    /// <summary>
    /// 指定したSmuTraitsを矩形パルス印加制限付きに変換する。
    /// </summary>
    public PulsedSmuTraits(SmuTraits x) {
      // Throws on null because every delegating member dereferences x without checking.
      Throw.ForNull(x);
      this.x = x;
    }

    #region メソッド上書き

    /// <summary>
    /// SMU の種類を表す SmuQualifier を取得する。
    /// </summary>
    public override SmuQualifier Qualifier => x.Qualifier;

    /// <summary>
    /// SMU が直流全性能測定をサポートするかどうかを取得する。
    /// </summary>
    public override bool SupportingDirectSampling => x.SupportingDirectSampling;

    /// <summary>
    /// 矩形パルス印加時に印加する電流のレンジの一覧を表す SmuIsRangingSet を取得する。
    /// </summary>
    public override Intrinsics.SmuIsRangingSet IsRangings => x.PulsedIsRangings;

    /// <summary>
    /// 矩形パルス印加時に印加した電流のレンジの一覧を表す PulsedIsRangingSet を取得する。
    /// </summary>
    public override Intrinsics.SmuIsRangingSet PulsedIsRangings => x.PulsedIsRangings;

    /// <summary>
    /// 印加した電圧のレンジの一覧を表す SmuVsRangingSet を取得する。
    /// </summary>
    public override Intrinsics.SmuVsRangingSet VsRangings => x.VsRangings;

    /// <summary>
    /// 測定した電流のレンジの一覧を表す SmuImRangingSet を取得する。
    /// </summary>
    public override Intrinsics.SmuImRangingSet ImRangings => x.ImRangings;

    /// <summary>
    /// 測定した電圧のレンジの一覧を表す SmuVmRangingSet を取得する。
    /// </summary>
    public override Intrinsics.SmuVmRangingSet VmRangings => x.VmRangings;

    /// <summary>
    /// パワーの分解能を取得する。
    /// </summary>
    public override double PowerResolution => x.PowerResolution;

    /// <summary>
    /// パルス送出の双極出力の最大値。
    /// </summary>
    public override double MaxBipolarPulsedVs => x.MaxBipolarPulsedVs;

    /// <summary>
    /// パルス送出時のパルスタイミング情報を表す SmuPulseTimingTraits を取得する。
    /// </summary>
    public override Intrinsics.SmuPulseTimingTraits PulseTiming => x.PulseTiming;

    /// <summary>
    /// このモデルで典型的に使用される矩形パルス送出の基準電圧の値を取得する。
    /// </summary>
    /// <returns>典型的な基準電圧値の配列。</returns>
    public override IQualifiedDouble[] GetTypicalVPulseBases() {
      return x.GetTypicalVPulseBases();
    }

    /// <summary>
    /// 測定で印加する電流ソース値から印加する電流レンジを決定する。 
    /// </summary>
    /// <param name="ranging">印加する電流の掃引設定。</param>
    /// <param name="source">電流のソース値。</param>
    /// <returns>印加する電流のレンジを表す SmuIsRange。</returns>
    public override Intrinsics.SmuIsRange GetIsRange(Intrinsics.SmuIsRanging ranging, double source) {
      // Normal current-range selection is answered with the pulsed range, so ranging agrees with
      // IsRangings above.
      return x.GetPulsedIsRange(ranging, source);
    }

    /// <summary>
    /// 矩形パルスモード用の測定で印加する電流ソース値から印加する電流レンジを決定する。 
    /// </summary>
    /// <param name="ranging">印加する電流の掃引設定。</param>
    /// <param name="source">電流のソース値。</param>
    /// <returns>印加する電流のレンジを表す SmuIsRange。</returns>
    public override Intrinsics.SmuIsRange GetPulsedIsRange(Intrinsics.SmuIsRanging ranging, double source) {
      return x.GetPulsedIsRange(ranging, source);
    }

    /// <summary>
    /// 測定で印加する電圧ソース値から印加する電圧レンジを決定する。 
    /// </summary>
    /// <param name="ranging">印加する電圧のレンジ設定。</param>
    /// <param name="source">電圧のソース値。</param>
    /// <returns>印加する電圧のレンジを表す SmuVsRange。</returns>
    public override Intrinsics.SmuVsRange GetVsRange(Intrinsics.SmuVsRanging ranging, double source) {
      return x.GetVsRange(ranging, source);
    }

    /// <summary>
    /// 指定された電流に対して出力できる最大の電圧の値を取得する。
    /// </summary>
    /// <param name="isrc">絶対値で指定する印加電流の値。</param>
    /// <returns>指定された電流に対して出力できる最大の電圧の値。</returns>
    public override double GetMaxVsFor(double isrc) {
      // The maximum voltage for a current is taken as the pulse peak allowed under that current
      // compliance, not the base value.
      return x.GetMaxVPulsePeakForICompliance(isrc);
    }

    /// <summary>
    /// 指定された電圧に対して出力できる最大の電流の値を取得する。
    /// </summary>
    /// <param name="vsrc">絶対値で指定する印加電圧の値。</param>
    /// <returns>指定された電圧に対して出力できる最大の電流の値。</returns>
    public override double GetMaxIsFor(double vsrc) {
      // The maximum current for a voltage is taken as the pulse peak allowed under that voltage
      // compliance.
      return x.GetMaxIPulsePeakForVCompliance(vsrc);
    }
    /// <summary>
    /// 指定されたコンプライアンス電流に対して出力できる最大の基準電圧を求める。
    /// </summary>
    /// <param name="value">コンプライアンス電流の値。</param>
    /// <returns>最大基準電圧の絶対値。</returns>
    public override double GetMaxVPulseBaseForICompliance(double value) {
      // vPulseBasePowerRanges and the related tables come from SmuTraits and are searched rather
      // than delegated to x.
      return SearchMaxVs(vPulseBasePowerRanges, value);
    }

    /// <summary>
    /// 指定されたコンプライアンス電流に対して出力できる最大のピーク電圧を求める。
    /// </summary>
    /// <param name="value">コンプライアンス電流の値。</param>
    /// <returns>最大ピーク電圧の絶対値。</returns>
    public override double GetMaxVPulsePeakForICompliance(double value) {
      return SearchMaxVs(vPulsePeakPowerRanges, value);
    }

    /// <summary>
    /// 指定されたコンプライアンス電圧に対して出力できる最大の基準電流を求める。
    /// </summary>
    /// <param name="value">コンプライアンス電圧の値。</param>
    /// <returns>最大基準電流の絶対値。</returns>
    public override double GetMaxIPulseBaseForVCompliance(double value) {
      return SearchMaxIs(iPulseBasePowerRanges, value);
    }

    /// <summary>
    /// 指定されたコンプライアンス電圧に対して出力できる最大のピーク電流を求める。
    /// </summary>
    /// <param name="value">コンプライアンス電圧の値。</param>
    /// <returns>最大ピーク電流の絶対値。</returns>
    public override double GetMaxIPulsePeakForVCompliance(double value) {
      return SearchMaxIs(iPulsePeakPowerRanges, value);
    }

    /// <summary>
    /// 指定されたピーク電圧に対して出力できる最大の基準電圧を求める。
    /// </summary>
    /// <param name="value">ピーク電圧値。</param>
    /// <returns>最大基準電圧の絶対値。</returns>
    public override double GetMaxVPulseBaseForVPulsePeak(double value) {
      // The argument is not used; the search always runs with 0, so the result is the same for any
      // peak voltage.
      return SearchMaxVs(vPulseBasePowerRanges, 0);
    }

    /// <summary>
    /// 指定されたピーク電流に対して出力できる最大の基準電流を求める。
    /// </summary>
    /// <param name="value">ピーク電流値。</param>
    /// <returns>最大基準電流の絶対値。</returns>
    public override double GetMaxIPulseBaseForIPulsePeak(double value) {
      // The argument is not used; the search always runs with 0, so the result is the same for any
      // peak current.
      return SearchMaxIs(iPulseBasePowerRanges, 0);
    }

    /// <summary>
    /// 指定された基準モードの電圧に対して出力できる最大のコンプライアンス電流を求める。
    /// </summary>
    /// <param name="value">絶対値で指定する基準電圧の値。</param>
    /// <returns>指定された基準モードの電圧に対して出力できる最大コンプライアンス電流の絶対値。</returns>
    public override double GetMaxIComplianceForVPulseBase(double value) {
      // The same base-voltage table serves both directions, searched for current here and for
      // voltage in the base-voltage method above.
      return SearchMaxIs(vPulseBasePowerRanges, value);
    }

    /// <summary>
    /// 指定された基準モードの電流に対して出力できる最大のコンプライアンス電圧を求める。
    /// </summary>
    /// <param name="value">絶対値で指定する基準電流の値。</param>
    /// <returns>指定された基準モードの電流に対して出力できる最大コンプライアンス電圧の絶対値。</returns>
    public override double GetMaxVComplianceForIPulseBase(double value) {
      return SearchMaxVs(iPulseBasePowerRanges, value);
    }

    /// <summary>
    /// 指定されたピークの電圧に対して出力できる最大のコンプライアンス電流を求める。
    /// </summary>
    /// <param name="value">絶対値で指定するピーク電圧の値。</param>
    /// <returns>指定されたピークの電圧に対して出力できる最大コンプライアンス電流の絶対値。</returns>
    public override double GetMaxIComplianceForVPulsePeak(double value) {
      return SearchMaxIs(vPulsePeakPowerRanges, value);
    }

    /// <summary>
    /// 指定されたピークの電流に対して出力できる最大のコンプライアンス電圧を求める。
    /// </summary>
    /// <param name="value">絶対値で指定するピーク電流の値。</param>
    /// <returns>指定されたピークの電流に対して出力できる最大コンプライアンス電圧の絶対値。</returns>
    public override double GetMaxVComplianceForIPulsePeak(double value) {
      return SearchMaxVs(iPulsePeakPowerRanges, value);
    }

    /// <summary>
    /// 指定したIパルスピークでのパルスタイミングを取得する
    /// </summary>
    /// <param name="value">Iパルスピーク</param>
    /// <returns>NaN と現在のパルスタイミングの組</returns>
    public override KeyValuePair<double, Intrinsics.SmuPulseTimingTraits> GetPulseTimingForIPulsePeak(double value) => new KeyValuePair<double, Intrinsics.SmuPulseTimingTraits>(double.NaN, PulseTiming);

    /// <summary>
    /// 指定した電流コンプライアンスでのパルスタイミングを取得する
    /// </summary>
    /// <param name="value">電流コンプライアンス</param>
    /// <returns>NaN と現在のパルスタイミングの組</returns>
    public override KeyValuePair<double, Intrinsics.SmuPulseTimingTraits> GetPulseTimingForICompliance(double value) => new KeyValuePair<double, Intrinsics.SmuPulseTimingTraits>(double.NaN, PulseTiming);

    /// <summary>
    /// オートレンジで印加する電流のソース値を生成する。
    /// </summary>
    /// <param name="value">ソース値</param>
    /// <returns>矩形パルス印加用のオートレンジ電流ソース値。</returns>
    public override IQualifiedDouble CreateAutoRangingIsValue(double value) => x.CreateAutoRangingPulsedIsValue(value);

    /// <summary>
    /// 矩形パルス印加時にオートレンジで印加する電流のソース値を生成する。
    /// </summary>
    /// <param name="value">ソース値。</param>
    /// <returns>矩形パルス印加用のオートレンジ電流ソース値。</returns>
    public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value) => x.CreateAutoRangingPulsedIsValue(value);

    /// <summary>
    /// オートレンジで印加する電圧のソース値を生成する。
    /// </summary>
    /// <param name="value">ソース値。</param>
    /// <returns>オートレンジ電圧ソース値。</returns>
    public override IQualifiedDouble CreateAutoRangingVsValue(double value) => x.CreateAutoRangingVsValue(value);
    #endregion

    #region ISmuTraits メンバ

    /// <summary>
    /// (ISmuTraitsの代用メソッド) 典型的な印加電流ソース値を取得する。
    /// </summary>
    /// <returns>典型的な印加電流ソース値の配列</returns>
    public override IQualifiedDouble[] GetTypicalISources() {
      return x.GetTypicalIPulsePeaks();
    }

    /// <summary>
    /// (ISmuTraitsの代用メソッド) 矩形パルス印加時の典型的な電圧クランプ値を返します。
    /// </summary>
    /// <returns>典型的な電圧クランプ値の配列</returns>
    public override IQualifiedDouble[] GetTypicalVCompliances() {
      // The voltage compliances offered are the pulsed ones, so the choices fit pulse output.
      return x.GetTypicalPulsedVCompliances();
    }

    /// <summary>
    /// (ISmuTraitsの代用メソッド) 典型的な印加電圧ソース値としてVパルスピーク値を取得する。
    /// </summary>
    /// <returns>典型的な印加電圧ソース値の配列</returns>
    public override IQualifiedDouble[] GetTypicalVSources() {
      // Typical voltage sources are the pulse peak values, so a pulsed channel is offered peaks
      // instead of DC levels.
      return x.GetTypicalVPulsePeaks();
    }

    /// <summary>
    /// (ISmuTraitsの代用メソッド) 矩形パルス印加時の典型的な電流クランプ値を返します。
    /// </summary>
    /// <returns>典型的な電流クランプ値の配列</returns>
    public override IQualifiedDouble[] GetTypicalICompliances() {
      // The current compliances offered are the pulsed ones, so the choices fit pulse output.
      return x.GetTypicalPulsedICompliances();
    }

    /// <summary>
    /// (ISmuTraitsの代用メソッド) 典型的なパワークランプ値を返します。
    /// </summary>
    /// <returns>典型的なパワークランプ値の配列</returns>
    public override IQualifiedDouble[] GetTypicalPowerCompliances() {
      return x.GetTypicalPowerCompliances();
    }

    /// <summary>
    /// このモデルで典型的に使用されるIパルスベース値を返します
    /// </summary>
    /// <returns>典型的なIベース値の配列</returns>
    public override IQualifiedDouble[] GetTypicalIPulseBases() {
      return x.GetTypicalIPulseBases();
    }

    /// <summary>
    /// このモデルで典型的に使用されるIパルスピーク値を返します
    /// </summary>
    /// <returns>典型的なIピーク値の配列</returns>
    public override IQualifiedDouble[] GetTypicalIPulsePeaks() {
      return x.GetTypicalIPulsePeaks();
    }

    /// <summary>
    /// このモデルで典型的に使用される矩形パルス印加時のクランプ電圧値を返します。
    /// </summary>
    /// <returns>矩形パルス印加時のパルスクランプ電圧値の配列</returns>
    public override IQualifiedDouble[] GetTypicalPulsedVCompliances() {
      return x.GetTypicalPulsedVCompliances();
    }

    /// <summary>
    /// このモデルで典型的に使用されるVパルスピーク値を返します
    /// </summary>
    /// <returns>典型的なVピーク値の配列</returns>
    public override IQualifiedDouble[] GetTypicalVPulsePeaks() {
      return x.GetTypicalVPulsePeaks();
    }

    /// <summary>
    /// このモデルで典型的に使用される矩形パルス印加時のクランプ電流値を返します。
    /// </summary>
    /// <returns>矩形パルス印加時のパルスクランプ電流値の配列</returns>
    public override IQualifiedDouble[] GetTypicalPulsedICompliances() {
      return x.GetTypicalPulsedICompliances();
    }

    /// <summary>
    /// ソース値から電流測定の固定レンジを決定する。
    /// </summary>
    /// <param name="source">ソース値。</param>
    /// <returns>測定する電流のレンジを表す SmuImRanging。</returns>
    public override Intrinsics.SmuImRanging GetImFixedRanging(double source) {
      return x.GetImFixedRanging(source);
    }

    /// <summary>
    /// ソース値から電圧測定の固定レンジを決定する。
    /// </summary>
    /// <param name="source">ソース値。</param>
    /// <returns>測定する電圧のレンジを表す SmuVmRanging。</returns>
    public override Intrinsics.SmuVmRanging GetVmFixedRanging(double source) {
      return x.GetVmFixedRanging(source);
    }
    #endregion
  }
}
