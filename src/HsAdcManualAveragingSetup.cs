/*
 * Configures manual HS A/D converter averaging. SetUp turns off automatic voltage NPLC on each
 * monitor channel and writes an explicit aperture equal to the manual integration time in seconds,
 * then commits a copy of that integration-time object to the context. The coefficient,
 * range-checked through the base CoeffValue, sets both the aperture written to each channel and
 * EquivalentApertureTime. Monitor channels must be set before SetUp.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>Class of settings on setting A/D converter averaging manually.</summary>
    public class HsAdcManualAveragingSetup : HsAdcAveragingSetup
        , Spa::ServiceInterface.IHsAdcManualAveragingSetup
    {
        private IntegTimeHsManual itHsManual;

        /// <summary>
        /// Initializes with NullSetupContext.
        /// NullSetupContext works as default line frequency.
        /// </summary>
        public HsAdcManualAveragingSetup() : this(new NullSetupContext())
        { }

        /// <summary>Initializes with SetupContext.</summary>
        /// <param name="context"></param>
        public HsAdcManualAveragingSetup(ISetupContext context)
            : base(context)
        {
            itHsManual = new IntegTimeHsManual(Context.Cuio.LineFrequency);
        }

        /// <summary>Constructor</summary>
        /// <param name="x"></param>
        protected HsAdcManualAveragingSetup(HsAdcManualAveragingSetup x)
            : base(x)
        {
            // Cloning keeps the coefficient of a copied setup independent of the original, while
            // the monitor channel collection from the base stays shared.
            itHsManual = (IntegTimeHsManual)x.itHsManual.Clone();
        }

        /// <summary>
        /// A/D converter averaging mode
        /// </summary>
        public override IDescriptor Mode
        {
            get
            {
                return AveragingMode.Manual;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new HsAdcManualAveragingSetup(this);
        }

        /// <inheritdoc/>
        protected override IntegTimeHs IntegTimeHs
        {
            get
            {
                return itHsManual;
            }
        }

        /// <inheritdoc/>
		public override void SetUp()
        {
            // With no monitor channels, nothing is written and the context's HsAdcSetting is not
            // replaced.
            if (monitorChannels == null)
            {
                return;
            }

            SensVoltNplcAutoOff sensVoltNplcAutoOff = new SensVoltNplcAutoOff();

            SensVoltAper sensVoltAper = new SensVoltAper();
            // The aperture is computed once, before the loop, so every monitor channel receives
            // the same time.
            sensVoltAper.Time = GetEquivalentApertureTime();

            foreach(Channel ch in monitorChannels)
            {
                sensVoltNplcAutoOff.Channel = sensVoltAper.Channel = ch;
                // On each channel, automatic NPLC is switched off before the explicit aperture is
                // written.
                Context.Cuios[ch.FrameIndex].Write(sensVoltNplcAutoOff);
                Context.Cuios[ch.FrameIndex].Write(sensVoltAper);
            }

            // CommitSetting stores a clone, so later coefficient edits here reach
            // Context.HsAdcSetting only when SetUp runs again.
            CommitSetting();
        }

         /// <inheritdoc/>
        protected override double GetEquivalentApertureTime()
        {
            return itHsManual.ToSeconds();
        }
    }
}
