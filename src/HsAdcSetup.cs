using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;  

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Setup for HS A/D converter
    /// </summary>
    public class HsAdcSetup : Setup
        , Spa::ServiceInterface.IHsAdcSetup
    {
        /// <summary>All available averaging mode</summary>
        public static ISet<SetupSwitch> FullSet;

        static HsAdcSetup()
        {
            // Time is deliberately left out of the allowed set, and the Time view always returns
            // null.
            Set<SetupSwitch> set = new Set<SetupSwitch>(new SetupSwitch[0]);
            set.Add(SetupSwitch.Auto);
            set.Add(SetupSwitch.Manual);
            set.Add(SetupSwitch.Plc);
            FullSet = set;
        }

        /// <summary>Averaging mode setup</summary>
        public enum SetupSwitch
        {
            /// <summary>Auto</summary>
            Auto,
            /// <summary>Manual</summary>
            Manual,
            /// <summary>PLC</summary>
            Plc,
            /// <summary>Time</summary>
            Time
        }

        private HsAdcAutoAveragingSetup auto;
        private HsAdcManualAveragingSetup manual;
        private HsAdcPlcAveragingSetup plc;

        /// <summary>
        /// The stored switch may name a mode outside the allowed set; Filter corrects it when read.
        /// </summary>
        private SetupSwitch effective;
        private ISet<SetupSwitch> set;

        /// <summary>
        /// Default Constructor
        /// </summary>
		public HsAdcSetup() : this(new NullSetupContext())
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public HsAdcSetup(ISetupContext context)
            : base(context)
        {
            auto = new HsAdcAutoAveragingSetup(context);
            manual = new HsAdcManualAveragingSetup(context);
            plc = new HsAdcPlcAveragingSetup(context);
            effective = SetupSwitch.Auto;
            // The set is shared by reference with the static FullSet rather than copied.
            set = FullSet;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">The setup context.</param>
        /// <param name="auto">Auto setting.</param>
        /// <param name="manual">Manual setting.</param>
        /// <param name="plc">Plc setting.</param>
        protected HsAdcSetup(ISetupContext context, HsAdcAutoAveragingSetup auto, HsAdcManualAveragingSetup manual, HsAdcPlcAveragingSetup plc)
            : base(context)
        {

            this.auto = Verify.NotNull(auto);
            this.manual = Verify.NotNull(manual);
            this.plc = Verify.NotNull(plc);

            effective = SetupSwitch.Auto;
            set = FullSet;
        }

		/// <summary>Constructor</summary>
		/// <param name="x"></param>
		protected HsAdcSetup(HsAdcSetup x)
            : base(x)
        {
            this.auto = (HsAdcAutoAveragingSetup)x.auto.Clone();
            this.manual = (HsAdcManualAveragingSetup)x.manual.Clone();
            this.plc = (HsAdcPlcAveragingSetup)x.plc.Clone();
            this.effective = x.effective;
            // The allowed-mode set is shared with the source, not copied.
            this.set = x.set;
        }

        /// <inheritdoc/>
        public virtual IDescriptor Mode
        {
            get
            {
                // The mode is resolved through Filter, so a disallowed switch reports the first
                // allowed mode.
                return GetEffectiveAveraging().Mode;
            }
            set
            {
                SetEffectiveAveraging(value);
            }
        }

        /// <inheritdoc/>
        public IDescriptorSet Modes
        {
            get
            {
                return GetModes();
            }
        }

        /// <inheritdoc/>
        public Spa::ServiceInterface.IHsAdcAveragingSetup Averaging
        {
            get
            {
                return GetEffectiveAveraging();
            }
            set
            {
                SetEffectiveAveraging(value);
            }
        }

        /// <summary>
        /// Selects effective A/D converter averaging mode to set.
        /// </summary>
        public SetupSwitch Effective
        {
            get
            {
                return effective;
            }
            set
            {
                // Setting Effective stores the value unfiltered; filtering happens only when the
                // effective setup is read.
                effective = value;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Auto mode.
        /// </summary>
        Spa::ServiceInterface.IHsAdcAutoAveragingSetup Spa::ServiceInterface.IHsAdcSetup.Auto
        {
            get
            {
                return auto;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Auto mode.
        /// </summary>
        public HsAdcAutoAveragingSetup Auto
        {
            get
            {
                return auto;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Manual mode.
        /// </summary>
        Spa::ServiceInterface.IHsAdcManualAveragingSetup Spa::ServiceInterface.IHsAdcSetup.Manual
        {
            get
            {
                return manual;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Manual mode.
        /// </summary>
        public HsAdcManualAveragingSetup Manual
        {
            get
            {
                return manual;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Plc mode.
        /// </summary>
        Spa::ServiceInterface.IHsAdcPlcAveragingSetup Spa::ServiceInterface.IHsAdcSetup.Plc
        {
            get
            {
                return plc;
            }
        }

        /// <summary>
        /// Selected setting of A/D converter averaging in Plc mode.
        /// </summary>
        public HsAdcPlcAveragingSetup Plc
        {
            get
            {
                return plc;
            }
        }

        /// <inheritdoc/>
        Spa::ServiceInterface.IHsAdcTimeAveragingSetup Spa::ServiceInterface.IHsAdcSetup.Time
        {
            get
            {
                // Time averaging is not supported here; callers get null.
                return null;
            }
        }

		/// <summary>
        /// Equivalent aperture time to apply HS A/D converter averaging.
        /// The unit is seconds, [s].
        /// Measurement instruments should trig internally after this time passed.
        /// </summary>
        public double EquivalentApertureTime
        {
            get
            {
                return GetEffectiveAveraging().EquivalentApertureTime;
            }
        }

        /// <inheritdoc/>
        public override void Preset(ISetupContext context)
        {
			base.Preset(context);
			// The base preset runs first, so every sub-setup is preset against the updated
			// Context.
			Preset();
        }

        /// <inheritdoc/>
        public override void SetUp()
        {
            var ave = GetEffectiveAveraging();
			// Only the effective mode is preset and then sent to the instrument; the other modes
			// are not touched.
			ave.Preset(Context);
            ave.SetUp();
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new HsAdcSetup(this);
        }

        private void Preset()
        {
			auto.Preset(Context);
            manual.Preset(Context);
            plc.Preset(Context);
        }

        private IDescriptorSet GetModes()
        {
            DescriptorSet modes = new DescriptorSet();

            foreach (SetupSwitch si in set)
            {
                modes.Add(GetAveraging(si).Mode);
            }

            return modes;
        }

        private HsAdcAveragingSetup GetEffectiveAveraging()
        {
            return GetAveraging(Filter(effective));
        }

        private HsAdcAveragingSetup GetAveraging(SetupSwitch effective)
        {
            switch (effective)
            {
                case SetupSwitch.Auto:
                    return auto;
                case SetupSwitch.Manual:
                    return manual;
                case SetupSwitch.Plc:
                    return plc;
                default:
                    // This is reached for Time, or any switch without a backing setup.
                    throw new InvalidOperationException();
            }
        }

        private void SetEffectiveAveraging(Spa::ServiceInterface.IHsAdcAveragingSetup x)
        {
            effective = Filter(GetSwitch(x));
        }

        private void SetEffectiveAveraging(IDescriptor mode)
        {
            effective = Filter(GetSwitch(mode));
        }

        private SetupSwitch GetSwitch(IDescriptor mode)
        {
            // An unrecognised or null descriptor falls through to Auto rather than throwing.
            if (plc.Mode.Equals(mode))
            {
                return SetupSwitch.Plc;
            }

            if (manual.Mode.Equals(mode))
            {
                return SetupSwitch.Manual;
            }

            return SetupSwitch.Auto;
        }

        private SetupSwitch GetSwitch(Spa::ServiceInterface.IHsAdcAveragingSetup x)
        {
            // Matching is by reference identity, so only this instance's own sub-setups are
            // accepted; a clone throws ArgumentException.
            if (x == auto)
            {
                return SetupSwitch.Auto;
            }

            if (x == plc)
            {
                return SetupSwitch.Plc;
            }

            if (x == manual)
            {
                return SetupSwitch.Manual;
            }

            throw new ArgumentException();
        }

        private SetupSwitch Filter(SetupSwitch x)
        {
            if (!set.Contains(x))
            {
                // A disallowed mode falls back to the first entry of the set, which is Auto for
                // FullSet. The set must not be empty.
                return set[0];
            }

            return x;
        }

        /// <summary>
        /// Sets monitor channels.
        /// These channels are used to get equivalent aperture time to apply HS A/D converter averaging.
        /// </summary>
        /// <param name="monitor">Monitor channel collection</param>
        public void SetMonitorChannels(ChannelCollection monitor)
        {
            // Only the currently effective setup receives the channels; switching mode afterwards
            // leaves the new mode without channels, so its SetUp does nothing.
            HsAdcAveragingSetup ave = GetEffectiveAveraging();
            ave.SetMonitorChannels(monitor);
        }
    }
}
