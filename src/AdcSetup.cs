/*
 * Wraps a single high-speed ADC setup so it can be offered through the Spa IAdcSetup interface,
 * which also asks for an HR ADC that this class always reports as null. The context handed to this
 * object is passed down to the inner HsAdcSetup on every Preset and again at the start of SetUp.
 * As a result, the inner setup talks through the same context as its owner.
 */
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Intrinsics2900a = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// PLDのADC設定を行うための設定クラス
    /// </summary>
    public class AdcSetup : Setup, SpaService.IAdcSetup
    {
        #region フィールド
        /// <summary>
        /// Owned inner setup. The copy constructor clones it rather than sharing it, so a cloned
        /// AdcSetup can be changed independently.
        /// </summary>
        private HsAdcSetup hsAdc;
        #endregion

        #region 関数
        /// <summary>
        /// Starts on a NullSetupContext, so a real context has to arrive through Preset before
        /// SetUp sends anything.
        /// </summary>
        public AdcSetup()
            : this(new NullSetupContext())
        {
        }

        public AdcSetup(ISetupContext context)
            : base(context)
        {
            this.hsAdc = new HsAdcSetup(context);
        }

        protected AdcSetup(ISetupContext context, HsAdcSetup hsAdc)
            : base(context)
        {
            this.hsAdc = Verify.NotNull(hsAdc);
        }

        protected AdcSetup(AdcSetup x)
            : base(x)
        {
            this.hsAdc = (HsAdcSetup)x.hsAdc.Clone();
        }

        #region Property
        SpaService.IHsAdcSetup SpaService.IAdcSetup.HsAdc
        {
            get
            {
                return this.hsAdc;
            }
        }

        public HsAdcSetup HsAdc
        {
            get
            {
                return this.hsAdc;
            }
        }

        /// <remarks>
        /// <para>HR ADC は存在しないのでインターフェイスへは必ず null を返す</para>
        /// </remarks>
        SpaService.IHrAdcSetup SpaService.IAdcSetup.HrAdc
        {
            get
            {
                return null;
            }
        }
        #endregion

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            this.Preset();
        }

        public override void SetUp()
        {
            // Re-applies this object's current context to the inner setup before the inner setup
            // sends its settings.
            this.Preset();
            this.hsAdc.SetUp();
        }

        public override object Clone()
        {
            return new AdcSetup(this);     
        }

        private void Preset()
        {
            this.hsAdc.Preset(this.Context);
        }
        #endregion

        public void SetMonitorChannels(Intrinsics2900a.ChannelCollection monitor)
        {
            this.hsAdc.SetMonitorChannels(monitor);
        }
    }
}
