/*
 * Configures PLC-based HS A/D converter averaging. SetUp turns off automatic voltage NPLC on each
 * monitor channel and writes an NPLC value taken directly from the PLC integration-time
 * coefficient, then commits a copy of that integration-time object to the context.
 * EquivalentApertureTime comes from the same object's ToSeconds, so the written NPLC and the
 * reported time both follow one coefficient. Monitor channels must be set before SetUp.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Class of settings on setting A/D converter averaging with PLC mode.</summary>
    public class HsAdcPlcAveragingSetup : HsAdcAveragingSetup
        , Spa::ServiceInterface.IHsAdcPlcAveragingSetup
    {
        private IntegTimeHsPlc itHsPlc;

        /// <summary>
        /// Initializes with NullSetupContext.
        /// NullSetupContext works as default line frequency.
        /// </summary>
        public HsAdcPlcAveragingSetup() : this(new NullSetupContext())
        { }

        /// <summary>Initializes with SetupContext.</summary>
        /// <param name="context"></param>
        public HsAdcPlcAveragingSetup(ISetupContext context)
            : base(context)
        {
            itHsPlc = new IntegTimeHsPlc(Context.Cuio.LineFrequency);
        }

        /// <summary>Constructor</summary>
        /// <param name="x"></param>
        protected HsAdcPlcAveragingSetup(HsAdcPlcAveragingSetup x)
            : base(x)
        {
            // The integration-time object is cloned so the copy's coefficient can change without
            // affecting the original setup.
            this.itHsPlc = (IntegTimeHsPlc)x.itHsPlc.Clone();
        }

        /// <summary>
        /// A/D converter averaging mode
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Plc;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new HsAdcPlcAveragingSetup(this);
        }

        /// <inheritdoc/>
        protected override IntegTimeHs IntegTimeHs
        {
            get
            {
                return itHsPlc;
            }
        }

        /// <inheritdoc/>
		public override void SetUp()
        {
            // With no monitor channels, SetUp writes nothing and leaves Context.HsAdcSetting
            // unchanged.
            if (monitorChannels == null)
            {
                return;
            }

            SensVoltNplcAutoOff sensVoltNplcAutoOff = new SensVoltNplcAutoOff();

            SensVoltNplc sensVoltNplc = new SensVoltNplc();
            // The integer coefficient is sent unchanged as the NPLC; for example, a Coeff of 5
            // writes an NPLC of 5 to every monitor channel.
            sensVoltNplc.Nplc = itHsPlc.Coeff;

            foreach (Channel ch in monitorChannels)
            {
                sensVoltNplcAutoOff.Channel = sensVoltNplc.Channel = ch;
                // On each channel, automatic NPLC is switched off before the fixed NPLC is
                // written.
                Context.Cuios[ch.FrameIndex].Write(sensVoltNplcAutoOff);
                Context.Cuios[ch.FrameIndex].Write(sensVoltNplc);
            }

            // A clone is committed, so coefficient edits made after SetUp do not alter
            // Context.HsAdcSetting until SetUp runs again.
            CommitSetting();
        }

        /// <inheritdoc/>
        protected override double GetEquivalentApertureTime()
        {
            return itHsPlc.ToSeconds();
        }
    }
}
