/*
 * Base for SMU pulse output setups. It keeps pulse period, width, hold and trigger delay for one
 * SMU, checks period and width against fixed limits and against each other, and on SetUp writes
 * pulse shape, width and delay commands to that SMU's channel. The SMU is resolved from its
 * descriptor lazily in GetSmu, on Preset, or when SmuDscr is assigned, and a copy drops it.
 * Subclasses supply the pulse-base storage and the list of pulse bases on offer. Each setter
 * checks against the other's current value, so raising the width from 2 ms to 8 ms needs the
 * period raised above 8 ms first.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives

    using Models.Spa.Primitives.ServiceInterface;

    using DataModels;

    using Intrinsics;

    using ServiceInterface;

    #endregion

    public abstract class SmuPulseSetup : Setup, ISmuPulseSetup
    {
        public class Default
        {
            /// <summary>
            /// Starting timing for a new setup: 5 ms period and 2 ms width, which keeps width below
            /// period.
            /// </summary>
            public const double Period = 0.005;
            public const double Duration = 0.002;
            public const double TriggerDelay = 0;
        }

        private class PeriodTraits
        {
            /// <summary>
            /// SetPeriod accepts 50 µs to 100000 s and uses 0.05 s when given null.
            /// </summary>
            public const double MinValue = 50e-6;
            public const double MaxValue = 100000;
            public const double Resolution = 1e-6;
            public const double DefaultValue = 0.05;
            public const double MinGap = 0d;
        }

        private class DurationTraits
        {
            /// <summary>
            /// SetDuration accepts 50 µs to 100000 s and uses 0.001 s when given null.
            /// </summary>
            public const double MinValue = 50e-6;
            public const double MaxValue = 100000;
            public const double Resolution = 1e-6;
            public const double DefaultValue = 0.001;
        }

        private class HoldTimeTraits
        {
            public const double MinValue = 0;
            public const double MaxValue = 100000;
            public const double Resolution = 1e-6;
            public const double DefaultValue = 0;
        }

        private class TriggerDelayTimeTraits
        {
            public const double MinValue = 0;
            public const double MaxValue = 100000;
            public const double Resolution = 1e-6;
            public const double DefaultValue = 0;
        }

        /// <summary>
        /// A struct, so assigning it copies all four timings by value, as the copy constructor
        /// does.
        /// </summary>
        private struct PulseTiming
        {
            public double Hold;
            public double Duration;
            public double Period;
            public double TriggerDelay;
        }

        public abstract IQualifiedDouble[] PulseBases { get; }

        /// <summary>
        /// Offered period choices from 5 ms to 100 ms. Periods returns this same static array to
        /// every instance.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalPeriods =
            new IQualifiedDouble[]
            {
                new FullScaleQualifiedDouble(0.005),
                new FullScaleQualifiedDouble(0.01),
                new FullScaleQualifiedDouble(0.02),
                new FullScaleQualifiedDouble(0.05),
                new FullScaleQualifiedDouble(0.1),
            };

        /// <summary>
        /// Offered width choices from 0.5 ms to 100 ms, returned as-is by Durations.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalDurations =
            new IQualifiedDouble[]
            {
                new FullScaleQualifiedDouble(0.0005),
                new FullScaleQualifiedDouble(0.001),
                new FullScaleQualifiedDouble(0.002),
                new FullScaleQualifiedDouble(0.005),
                new FullScaleQualifiedDouble(0.01),
                new FullScaleQualifiedDouble(0.02),
                new FullScaleQualifiedDouble(0.05),
                new FullScaleQualifiedDouble(0.1),
            };

        /// <summary>
        /// Protected so subclasses can enable the setup when they gain their source intrinsic.
        /// </summary>
        protected bool enabled;
        private SmuDescriptor smuDscr;
        /// <summary>
        /// Cache of the SMU resolved from smuDscr; null until GetSmu, Preset or the SmuDscr setter
        /// fills it.
        /// </summary>
        private Smu smu;
        private PulseTiming pt;

        public SmuPulseSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuPulseSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            this.enabled = false;
            this.smuDscr = Verify.NotNull(smuDscr);
            this.smu = null;
            // Hold is not set here and keeps the struct default of 0.
            this.pt.Period = Default.Period;
            this.pt.Duration = Default.Duration;
            this.pt.TriggerDelay = Default.TriggerDelay;
        }

        protected SmuPulseSetup(SmuPulseSetup x)
            : base(x)
        {
            this.enabled = x.enabled;
            // The descriptor is cloned, and smu is cleared so the copy resolves its own SMU on
            // next use.
            this.smuDscr = x.smuDscr.Clone();
            this.smu = null;
            this.pt = x.pt;
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
        }

        ISmuDescriptor ISmuPulseSetup.SmuDscr
        {
            get
            {
                return this.smuDscr;
            }
        }

        public SmuDescriptor SmuDscr
        {
            get
            {
                return this.smuDscr;
            }
            set
            {
                // Stores the checked descriptor and resolves the SMU for it at once, so the cache
                // always matches the descriptor.
                this.smu = SecureSmu(this.smuDscr = Verify.NotNull(value));
            }
        }

        public virtual IQualifiedDouble Period
        {
            get
            {
                // Returns a new object on each read, so changing its Value does not alter the
                // stored period; assign through the setter instead.
                return new FullScaleQualifiedDouble(this.pt.Period);
            }
            set
            {
                this.SetPeriod(value);
            }
        }

        public IQualifiedDouble[] Periods
        {
            get
            {
                return typicalPeriods;
            }
        }

        public virtual IQualifiedDouble Duration
        {
            get
            {
                return new FullScaleQualifiedDouble(this.pt.Duration);
            }
            set
            {
                this.SetDuration(value);
            }
        }

        public IQualifiedDouble[] Durations
        {
            get
            {
                return typicalDurations;
            }
        }

        abstract protected IQualifiedDouble GetPulseBase();
        abstract protected void SetPulseBase(IQualifiedDouble value);
        public virtual IQualifiedDouble PulseBase
        {
            get
            {
                return this.GetPulseBase();
            }
            set
            {
                this.SetPulseBase(value);
            }
        }

        public void Disable()
        {
            this.enabled = false;
        }

        public void SetHoldTime(IQualifiedDouble value)
        {
            // Stored as given, with none of the range checks that period and width get.
            this.pt.Hold = value.Value;
        }

        public override void Preset(ISetupContext context)
        {
            // Base preset runs first, then the SMU is re-resolved from the current descriptor.
            base.Preset(context);
            this.Preset();
        }

        public override void SetUp()
        {
            // Timing is checked before any command is built, so a bad period and width pair throws
            // before anything is written.
            this.Inspect();
            {
                SourFuncShapPuls sfsp = new SourFuncShapPuls();
                SourPulsWidt spw = new SourPulsWidt()
                {
                    Width = this.pt.Duration,
                };
                // The delay command is always sent as 0.
                SourPulsDel spd = new SourPulsDel()
                {
                    Delay = 0,
                };
                // All three commands go to the resolved SMU's channel, so the SMU must already be
                // resolved, for example by Preset.
                sfsp.Channel = spw.Channel = spd.Channel = this.smu.Channel;

                // The channel's frame index picks the Cuios writer. Shape, width and delay are
                // written in that order.
                int frameIndex = this.smu.Channel.FrameIndex;
                this.Context.Cuios[frameIndex].Write(sfsp);
                this.Context.Cuios[frameIndex].Write(spw);
                this.Context.Cuios[frameIndex].Write(spd);
            }
        }

        protected Smu GetSmu()
        {
            // Resolves on first call and reuses the cached SMU after that.
            return
                this.smu != null
                ? this.smu
                : this.smu = SecureSmu(this.smuDscr);
        }

        private void Preset()
        {
            this.smu = SecureSmu(this.smuDscr);
        }

        private void SetPeriod(IQualifiedDouble value)
        {
            // A null value becomes 0.05 s, which still has to pass both checks below.
            IQualifiedDouble period = new FullScaleQualifiedDouble(this.pt.Period);
            period.Value = value == null
                ? PeriodTraits.DefaultValue
                : value.Value;

            if (period.Value < PeriodTraits.MinValue ||
                period.Value > PeriodTraits.MaxValue)
            {
                throw new Models.Spa.Primitives.ServiceInterface.SmuPulsePeriodOutOfRangeException(
                    PeriodTraits.MinValue, PeriodTraits.MaxValue);
            }

            // Equal values are rejected. With a 2 ms width, a 2 ms period throws and 2.001 ms is
            // accepted. The width is read through the virtual Duration property.
            if (period.Value <= this.Duration.Value)
            {
                throw new Models.Spa.Primitives.ServiceInterface.SmuPulseWidthOverPeriodException();
            }

            this.pt.Period = period.Value;
        }

        private void SetDuration(IQualifiedDouble value)
        {
            // A null value becomes 1 ms.
            IQualifiedDouble duration = new FullScaleQualifiedDouble(this.pt.Duration);
            duration.Value = value == null
                ? DurationTraits.DefaultValue
                : value.Value;

            if (duration.Value < DurationTraits.MinValue ||
                duration.Value > DurationTraits.MaxValue)
            {
                throw new Models.Spa.Primitives.ServiceInterface.SmuPulseWidthOutOfRangeException(
                    DurationTraits.MinValue, DurationTraits.MaxValue);
            }

            // The width must be strictly below the period. With a 5 ms period, 5 ms throws and
            // 4.999 ms is stored.
            if (duration.Value >= this.Period.Value)
            {
                throw new Models.Spa.Primitives.ServiceInterface.SmuPulseWidthOverPeriodException();
            }

            this.pt.Duration = duration.Value;
        }

        private void Inspect()
        {
            this.InspectDutyCycle();
        }

        private void InspectDutyCycle()
        {
            IQualifiedDouble dutyCycle = new FullScaleQualifiedDouble(this.pt.Period);
            // Period minus width, e.g. 5 ms − 2 ms = 3 ms. Zero passes and only a negative gap
            // throws.
            dutyCycle.Value = this.pt.Period - this.pt.Duration;

            if (dutyCycle.Value < 0.0)
            {
                throw new ServiceInterface.SmuPulseDutyCycleOutOfRangeException(0.0);
            }
        }
    }
}
