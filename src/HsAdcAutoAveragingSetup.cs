/*
 * Configures automatic HS A/D converter averaging. SetUp switches each monitor channel's voltage
 * NPLC to automatic, then copies the auto integration-time object into the context. Monitor
 * channels must be supplied through SetMonitorChannels before SetUp, or nothing is written or
 * committed. The equivalent aperture time is a fixed 0.002 s, unlike the manual and PLC setups,
 * which derive it from their integration time.
 */
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Class of settings on setting A/D converter averaging automatically.</summary>
    public class HsAdcAutoAveragingSetup : HsAdcAveragingSetup
        , Spa::ServiceInterface.IHsAdcAutoAveragingSetup
    {
        private IntegTimeHsAuto itHsAuto;

        /// <summary>
        /// Initializes with NullSetupContext.
        /// NullSetupContext works as default line frequency.
        /// </summary>
        public HsAdcAutoAveragingSetup() : this(new NullSetupContext())
        { }

        /// <summary>Initializes with SetupContext.</summary>
        /// <param name="context"></param>
        public HsAdcAutoAveragingSetup(ISetupContext context)
            : base(context)
        {
            itHsAuto = new IntegTimeHsAuto(Context.Cuio.LineFrequency);
        }

        /// <summary>Constructor</summary>
        /// <param name="x"></param>
        protected HsAdcAutoAveragingSetup(HsAdcAutoAveragingSetup x)
            : base(x)
        {
            // The integration-time object is cloned, so a copy's coefficient changes never reach
            // the original; the monitor channel collection copied by the base is shared by
            // reference.
            itHsAuto = (IntegTimeHsAuto)x.itHsAuto.Clone();
        }

        /// <summary>
        /// A/D converter averaging mode
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Auto;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new HsAdcAutoAveragingSetup(this);
        }

        /// <inheritdoc/>
        protected override IntegTimeHs IntegTimeHs
        {
            get
            {
                return itHsAuto;
            }
        }

        /// <inheritdoc/>
		public override void SetUp()
        {
            // Without monitor channels, SetUp returns early and leaves Context.HsAdcSetting as it
            // was.
            if (monitorChannels == null)
            {
                return;
            }

            SensVoltNplcAutoOn sensVoltNplcAuto = new SensVoltNplcAutoOn();

            foreach(Channel ch in monitorChannels)
            {
                sensVoltNplcAuto.Channel = ch;
                // Each command goes to the Cuio indexed by the channel's own frame, so channels on
                // different frames are written to different Cuio objects.
                Context.Cuios[ch.FrameIndex].Write(sensVoltNplcAuto);
            }

            CommitSetting();
        }

         /// <inheritdoc/>
        protected override double GetEquivalentApertureTime()
        {
            // Fixed at 2 ms, whatever the coefficient or the line frequency.
            return 0.002;
        }
    }
}
