/*
 * Provides the timing half of a pulsed SMU channel setup: it keeps the SMU descriptor, the pulse
 * delay and the pulse width, and leaves the pulse base to derived classes. The Smu is resolved
 * from the descriptor on first use and cached. Preset and the descriptor setter resolve it again,
 * and copies start with none. The typed setters verify delay and width against the resolved SMU's
 * timing traits, while the IO properties store raw numbers that are verified only when SetUp or
 * SetUpForSingle runs. Those two methods verify first, then enqueue a width command and a delay
 * command to the context's CUIO at the channel's frame index.
 */
using System;
using ICloneable = System.ICloneable;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SmuPulseChannelSetup : Setup, ISmuPulseChannelSetup
    {
        /// <summary>
        /// Taken from the virtual SMU's timing traits, not from the SMU the descriptor names, and
        /// the constructor stores them without verifying them.
        /// </summary>
        public class Default
        {
            public static readonly Double DelayTime  = SmuPulseTimingTraits.VirtualSmu.PulseDelay.DefaultValue;
            public static readonly Double Duration   = SmuPulseTimingTraits.VirtualSmu.Duration.DefaultValue;
        }

        public SmuPulseChannelSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        { }
        public SmuPulseChannelSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context)
        {
            // smu stays null, so the SMU is resolved only when it is first needed.
            this.smuDscr = Verify.NotNull(smuDscr); smu = null;
            pct.DelayTime = Default.DelayTime;
            pct.Duration  = Default.Duration;
        }
        protected SmuPulseChannelSetup(SmuPulseChannelSetup x) : base(x)
        {
            // The descriptor is cloned so the two setups do not share it, and smu is cleared so
            // the copy resolves its own SMU.
            smuDscr    = x.smuDscr.Clone();  smu = null;
            pct  = x.pct;
        }

        ISmuDescriptor ISmuPulseChannelSetup.SmuDscr
        {
            get { return smuDscr; }
        }
        public SmuDescriptor SmuDscr
        {
            get
            {
                return smuDscr;
            }
            set
            {
                // Setting a descriptor resolves and caches its SMU at once, so later reads use the
                // new unit.
                smu = SecureSmu(smuDscr = Verify.NotNull(value));
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble DelayTime
        {
            get
            {
                return GetDelayTime();
            }
            set
            {
                SetDelayTime(value);
            }
        }

        /// <summary>The delay as a number, the form XmlSerializer keeps; checked at SetUp.</summary>
        public double DelayTimeIO { get { return pct.DelayTime; } set { pct.DelayTime = value; } }
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble[] DelayTimes
        {
            // Reads the resolved SMU's traits, so it resolves the SMU if that has not happened
            // yet.
            get { return GetSmu().Traits.PulseTiming.PulseDelay.TypicalValues.ToArray(); }
        }
        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble Duration
        {
            get
            {
                return GetDuration();
            }
            set
            {
                SetDuration(value);
            }
        }

        /// <summary>The width as a number, the form XmlSerializer keeps; checked at SetUp.</summary>
        public double DurationIO { get { return pct.Duration; } set { pct.Duration = value; } }
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble[] Durations
        {
            get { return GetSmu().Traits.PulseTiming.Duration.TypicalValues.ToArray(); }
        }
        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble PulseBase
        {
            get { return GetPulseBase(); }
            set { SetPulseBase(value); }
        }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] PulseBases { get; }

        protected abstract IQualifiedDouble GetPulseBase();
        protected abstract void SetPulseBase(IQualifiedDouble value);


        public override void Preset(ISetupContext context)
        {
            // The base preset runs first; then the cached SMU is replaced by a fresh resolution of
            // the descriptor.
            base.Preset(context);
            Preset();
        }

        public override void SetUp()
        {
            // Inspect writes the verified values back into pct, so the commands carry qualified
            // values; if verification throws, nothing is enqueued.
            Inspect();
            
            SourPulsWidt pulseWidth = new SourPulsWidt();
            pulseWidth.Width        = pct.Duration;

            SourPulsDel pulseDelay  = new SourPulsDel();
            pulseDelay.Delay        = pct.DelayTime;

            pulseWidth.Channel = pulseDelay.Channel = GetSmu().Channel;
            // Four frame slots, and only this channel's slot is filled. The loops skip null slots
            // and enqueue each remaining command to Context.Cuios at the same index, the width
            // before the delay.
            ICommand[][] commands = new ICommand[4][];
            commands[GetSmu().Channel.FrameIndex] = new ICommand[] { 
                pulseWidth, pulseDelay };
            for (Int32 ci = 0; ci < commands.Length; ci++)  // for each CUIO compatible with the commands,
            {
                if (commands[ci] == null) continue;
                for (Int32 cj = 0; cj < commands[ci].Length; cj++)  // for each command for that CUIO,
                {
                    Context.Cuios[ci].Enqueue(commands[ci][cj]);
                }
            }
        }

        public void SetUpForSingle()
        {
            // Only the width is verified here; the delay command is still sent with whatever delay
            // is stored.
            InspectForSingle();
            SourPulsWidt pulseWidth = new SourPulsWidt();
            pulseWidth.Width = pct.Duration;

            SourPulsDel pulseDelay = new SourPulsDel();
            pulseDelay.Delay = pct.DelayTime;

            pulseWidth.Channel = pulseDelay.Channel = GetSmu().Channel;
            ICommand[][] commands = new ICommand[4][];
            commands[GetSmu().Channel.FrameIndex] = new ICommand[] { 
                pulseWidth, pulseDelay };
            for (Int32 ci = 0; ci < commands.Length; ci++)  // for each CUIO compatible with the commands,
            {
                if (commands[ci] == null) continue;
                for (Int32 cj = 0; cj < commands[ci].Length; cj++)  // for each command for that CUIO,
                {
                    Context.Cuios[ci].Enqueue(commands[ci][cj]);
                }
            }
        }

        protected Smu GetSmu()
        {
            // Resolves the SMU on the first call and caches it, so later calls return the same Smu
            // until Preset or the SmuDscr setter replaces it.
            return smu == null ? (smu = SecureSmu(smuDscr)) : smu; 
        }

        public IChannelUnit ChannelUnit
        {
            get { return GetSmu(); }
        }


        private void Inspect()
        {
            VerifyDelayTime  (pct.DelayTime = GetDelayTime().Value);
            VerifyDuration  (pct.Duration  = GetDuration().Value);
        }

        private void InspectForSingle()
        {
            VerifyDuration(pct.Duration = GetDuration().Value);
        }

        private void Preset()
        {
            smu = SecureSmu(smuDscr);
        }

        private IQualifiedDouble GetDelayTime()
        {
            return GetSmu().Traits.PulseTiming.QualifyPulseDelay(pct.DelayTime);
        }
        private void SetDelayTime(IQualifiedDouble value)
        {
            // A null value becomes NaN, which VerifyDelayTime turns into the SMU's default delay.
            pct.DelayTime = VerifyDelayTime(value == null ? Double.NaN : value.Value);
        }
        private Double VerifyDelayTime(Double value)
        {
            SmuPulseTimingTraits timing = GetSmu().Traits.PulseTiming;
            SmuPulseTimingTraits.PulseDelayTraits delayTime = timing.PulseDelay;
            // The value is qualified first, so the range check applies to the qualified value and
            // that is also what gets returned.
            value = timing.QualifyPulseDelay(Double.IsNaN(value)? delayTime.DefaultValue : value).Value;
            if (value < delayTime.MinValue || value > delayTime.MaxValue)
            {
                // Equal bounds mean the delay cannot be set on this SMU at all. With both bounds
                // at 0, a request of 1e-6 raises the not-supported exception instead of the range
                // exception.
                if (delayTime.MinValue == delayTime.MaxValue)
                    throw new SmuPulseDelayTimeNotSupportedException(GetSmu().Traits.Qualifier.Name);
                else
                    throw new SmuPulseDelayTimeOutOfRangeException(GetSmu().Traits.Qualifier.Name, delayTime.MinValue, delayTime.MaxValue);
            }
            return value;
        }
        private IQualifiedDouble GetDuration()
        {
            return GetSmu().Traits.PulseTiming.QualifyDuration(pct.Duration);
        }
        private void SetDuration(IQualifiedDouble value)
        {
            pct.Duration = VerifyDuration(value == null ? Double.NaN : value.Value);
        }
        private Double VerifyDuration(Double value)
        {
            SmuPulseTimingTraits timing = GetSmu().Traits.PulseTiming;
            SmuPulseTimingTraits.DurationTraits duration = timing.Duration;
            // NaN, which comes from a null setter argument, selects the SMU's default width.
            IQualifiedDouble d = timing.QualifyDuration(Double.IsNaN(value) ? duration.DefaultValue : value);
            
            // min and max are clones of the qualified width with their values replaced by the
            // bounds, and the test compares plain values. With bounds of 5e-5 and 2e-3, a width of
            // 1e-3 passes and 3e-3 throws.
            IQualifiedDouble min = (IQualifiedDouble)((ICloneable)d).Clone();  min.Value = duration.MinValue;
            IQualifiedDouble max = (IQualifiedDouble)((ICloneable)d).Clone();  max.Value = duration.MaxValue;
            if (d.Value < min.Value || d.Value > max.Value) 
            {
                throw new SmuPulseWidthOutOfRangeException(duration.MinValue, duration.MaxValue);
            }

            // Returns the qualified width, not the requested value.
            return d.Value;
        }


        /// <summary>
        /// The descriptor decides which SMU is used; smu only caches its resolution and may be
        /// null.
        /// </summary>
        SmuDescriptor smuDscr;
        Smu           smu;
        /// <summary>
        /// Raw delay and width. The IO properties write here without checks, and Inspect overwrites
        /// them with verified values.
        /// </summary>
        PulseChannelTiming pct;
        private struct PulseChannelTiming
        {
            public double DelayTime;
            public double Duration;
        }
    }
}
