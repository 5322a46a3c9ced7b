using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    // ================================================================================

    [XmlRoot("SmuIStepBiasIntrinsicCurrentSource", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]

    public struct SmuIStepBiasIntrinsicCurrentSource
    {
        /// <summary>Automatic current ranging.</summary>
        [XmlIgnore]
        public SmuIsRanging Ranging { get; set; }

        /// <summary>The current source level.</summary>
        public double Source { get; set; }

        /// <summary>
        /// 電圧制限値.
        /// </summary>
        public double Compliance { get; set; }
    }

    // ================================================================================

    public class SmuIStepBiasIntrinsic : SmuIBiasIntrinsic
    {
        /// <summary>The current source settings.</summary>
        private SmuIStepBiasIntrinsicCurrentSource cs;

        /// <summary>Constructs an intrinsic for an unipolar SMU.</summary>
        public SmuIStepBiasIntrinsic()
            : this(new VirtualSmu())
        {
        }
        /// <summary>Constructs an intrinsic for the specified SMU.</summary>
        /// <param name="smu">HRSMU or unipolar SMU.</param>
        public SmuIStepBiasIntrinsic(Smu smu)
            : base(smu)
        {
            // Defaults give auto ranging, 100 uA source and 0.2 V compliance.
            cs.Ranging = Default.Ranging;
            cs.Source = Default.Source;
            cs.Compliance = Default.Compliance;
        }

        /// <summary>Constructs a cloned intrinsic.</summary>
        /// <param name="x">Any SMU intrinsic.</param>
        public SmuIStepBiasIntrinsic(SmuIBiasIntrinsic x)
            : base(x)
        {
            // Each value is copied separately so one that fails validation on this SMU falls back
            // to its default without losing the others.
            try
            {
                SetRanging(x.Ranging);
            }
            catch (Exception)
            {
                cs.Ranging = Default.Ranging;
            }
            try
            {
                SetSource(x.Source);
            }
            catch (Exception)
            {
                cs.Source = Default.Source;
            }
            try
            {
                SetCompliance(x.Compliance);
            }
            catch (Exception)
            {
                cs.Compliance = Default.Compliance;
            }
        }
        /// <summary>Constructs a cloned intrinsic.</summary>
        /// <param name="x">An SMU-IStepBiasIntrinsic.</param>
        protected SmuIStepBiasIntrinsic(SmuIStepBiasIntrinsic x)
            : base(x)
        {
            // The settings struct is a value type, so this assignment copies it and the clone
            // shares no state with the original.
            this.cs = x.cs;
        }
        /// <summary>Constructs an intrinsic for the unipolar SMU.</summary>
        /// <param name="cs">The current source structure.</param>
        public SmuIStepBiasIntrinsic(SmuIStepBiasIntrinsicCurrentSource cs)
            : this(new VirtualSmu())
        {
            // Ranging is not serialized, so a deserialized struct arrives with null ranging and
            // gets auto ranging here.
            if (cs.Ranging == null)
            {
                cs.Ranging = Default.Ranging;
            }
            this.cs = cs;
        }

        /// <summary>Gets the current source values.</summary>
        public SmuIStepBiasIntrinsicCurrentSource Intrinsic
        {
            // Returns a copy of the struct, so changes to it do not reach this intrinsic.
            get { return cs; }
        }
        // ================================================

        /// <summary>Clones this intrinsic.</summary>
        /// <returns>A copy of this intrinsic.</returns>
        public override object Clone()
        {
            // ただのコピーではダメ。クローンである必要がある。
            return new SmuIStepBiasIntrinsic(this);
        }

        /// <summary>Re-assign the appropriate values to Source/Compliance/ PowerCompliance.</summary>
        /// <returns>This intrinsic.</returns>
        public override SmuIBiasIntrinsic Inspect()
        {
            // Source and compliance are first re-rounded to the SMU's resolution and stored, then
            // verified, so the power check sees the values that will actually be sent.
            VerifySource(cs.Source = GetSource().Value);
            VerifyCompliance(cs.Compliance = GetCompliance().Value);

            AssertPowerInRange(cs.Source, cs.Compliance);

            return this;
        }

        /// <summary>Creates a cloned intrinsic.</summary>
        /// <returns>A clone of this intrinsic.</returns>
        public override SmuIBiasIntrinsic CreateLeadBias()
        {
            return new SmuIStepBiasIntrinsic(this);
        }
        // ================================================

        /// <summary>バイアスイントリンシック値へのセットアップを構成するコマンドのシーケンスを生成する</summary>
        /// <returns>Sequence of commands. [SlotNo][CommandNumber].</returns>
        public override ICommand[][] ToCommands()
        {
            // All commands target this SMU's channel and go into the row for its frame.
            SourFuncTrigContOn sourFuncTrigCont = new SourFuncTrigContOn();

            OutpHcapOff outpHcap = new OutpHcapOff();

            SourFuncModeCurr sourFuncModeCurrent = new SourFuncModeCurr();

            SourCurrRangAuto sourCurrAuto = new SourCurrRangAuto();

            SourCurrRangAutoLlimMin sourCurrRangAutoLlimMin = new SourCurrRangAutoLlimMin();

            SourCurrImm sourCurrImm = new SourCurrImm();
            sourCurrImm.Source = this.cs.Source;

            SourCurrTrig sourCurrTrig = new SourCurrTrig();
            sourCurrTrig.Source = this.cs.Source;

            SourCurrModeFix sourCurrModeFix = new SourCurrModeFix();

            SensVoltProt sensVoltProt = new SensVoltProt();
            sensVoltProt.Protection = this.cs.Compliance;


            sourFuncTrigCont.Channel =
            outpHcap.Channel =
            sourFuncModeCurrent.Channel =
            sourCurrAuto.Channel =
            sourCurrRangAutoLlimMin.Channel =
            sourCurrImm.Channel =
            sourCurrTrig.Channel =
            sourCurrModeFix.Channel =
            sensVoltProt.Channel = this.Smu.Channel;

            // The array is sized to reach this SMU's frame, leaving the rows of lower frames null.
            ICommand[][] ret = new ICommand[this.Smu.Channel.FrameIndex + 1][];
            // This order is the order the commands are written to the instrument.
            ret[this.Smu.Channel.FrameIndex] = new ICommand[]{
                sourFuncTrigCont,
                sourCurrAuto,
                sourCurrRangAutoLlimMin,
                sourCurrImm,
                sourCurrTrig,
                sourCurrModeFix,
                sensVoltProt,
                outpHcap,
                sourFuncModeCurrent,
            };


            return ret;
        }

        // ================================================

        /// <summary>Gets the ranging mode.</summary>
        /// <returns>A HRSMU or unipolar SMU ranging mode.</returns>
        protected override SmuIsRanging GetRanging()
        {
            return cs.Ranging;
        }
        /// <summary>Sets the ranging mode.</summary>
        /// <param name="value">A HRSMU or unipolar SMU ranging mode.</param>
        protected override void SetRanging(SmuIsRanging value)
        {
            cs.Ranging = value;
        }
        /// <summary>Gets the current ranging capabilities.</summary>
        /// <returns>A collection of ranging modes.</returns>
        protected override SmuIsRangingSet GetRangings()
        {
            return this.Smu.Traits.IsRangings;
        }
        /// <summary>Gets the current source value.</summary>
        /// <returns>A qualified current value.</returns>
        protected override IQualifiedDouble GetSource()
        {
            // With auto ranging the value is qualified by the traits; with a fixed range it is
            // rounded to that range's resolution.
            return GetRanging() is SmuIsAutoRanging
                ? this.Smu.Traits.CreateAutoRangingIsValue(cs.Source)
                : SetupIntrinsic.CreateQualifiedDouble(cs.Source, GetSourceRange().Resolution);
        }
        /// <summary>Sets the current source value.</summary>
        /// <param name="value">A qualified current value.</param>
        protected override void SetSource(IQualifiedDouble value)
        {
            // A null value means the default source.
            cs.Source = VerifySource(value == null ? Default.Source : value.Value);
        }
        /// <summary>Gets the voltage compliance value.</summary>
        /// <returns>A voltage compliance.</returns>
        protected override IQualifiedDouble GetCompliance()
        {
            return this.Smu.Traits.CreateAutoRangingVsValue(cs.Compliance);
        }
        /// <summary>Sets the voltage compliance value.</summary>
        /// <param name="value">A voltage compliance.</param>
        protected override void SetCompliance(IQualifiedDouble value)
        {
            // A null value means the default compliance.
            cs.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value);
        }
        /// <summary>
        /// Gets the lower limit of the voltage compliance setting.
        /// </summary>
        /// <returns>The lower limit of the compliance.</returns>
        protected override double GetComplianceLimit()
        {
            // The compliance limit is the maximum voltage allowed at zero current.
            return this.Smu.Traits.GetMaxVsFor(0);
        }
        // ================================ Private =======
        private SmuIsRange GetSourceRange()
        {
            // If the current range cannot be found for the source, the auto range for the maximum
            // current at zero voltage is used, so resolution lookup never throws.
            try
            {
                return this.Smu.Traits.GetIsRange(GetRanging(), cs.Source);
            }
            catch (Exception)
            {
                return this.Smu.Traits.GetIsRange(SmuIsRanging.IsAuto, this.Smu.Traits.GetMaxIsFor(0));
            }
        }

        // List of default values.
        public struct Default
        {
            public const bool AutoRanging = true;
            public const double AutoRangeLowerLimit = 1E-06;
            public const double Source = 100E-06;
            public const double Compliance = 200E-03;
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
        }
    }
}
