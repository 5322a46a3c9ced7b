/*
 * Configures the monitoring side of a multi-channel IV sweep. It holds a sweep mode (staircase or
 * pulsed) and an optional time-stamp datum name, and works on the inherited sequence of
 * per-channel monitor setups. CollectTimeStampData offers the time-stamp descriptor as available
 * data. SelectData builds a reader whose decoder list follows the channel order: it enables only
 * channels that yield a decoder for the selection, and on time-stamp-capable mainframes it puts a
 * time-stamp decoder or a placeholder ahead of each such channel. SetUp requires at least one
 * monitored channel and then configures each enabled channel according to the mode.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class MultiChannelIvSweepMonitorSetup : MultiChannelMonitorSetup, IMultiChannelIvSweepMonitorSetup, IMultiChannelSmuMonitorSetup
    {
        /// <summary>
        /// Chooses which SetUp path each enabled SMU monitor takes; the constructor sets it to
        /// Staircase.
        /// </summary>
        private Modes mode;
        /// <summary>
        /// Name of the optional time-stamp datum; empty means no time stamp is offered or decoded.
        /// The TimeStampName setter keeps it trimmed and non-null.
        /// </summary>
        private string timeStampName;

        /// <summary>
        /// Chains to the context constructor with a NullSetupContext, which in turn adds a new
        /// empty MonitorSetupSequence.
        /// </summary>
        public MultiChannelIvSweepMonitorSetup()
            : this((ISetupContext)new NullSetupContext())
        {
        }

        public MultiChannelIvSweepMonitorSetup(ISetupContext context)
            : this(context, new MonitorSetupSequence())
        {
        }

        protected MultiChannelIvSweepMonitorSetup(ISetupContext context, MonitorSetupSequence sequence)
            : base(context, sequence)
        {
            this.mode = Modes.Staircase;

            this.timeStampName = string.Empty;
        }

        /// <summary>
        /// Copy constructor used by Clone; the sequence is handled by the base copy, and mode and
        /// name are copied here.
        /// </summary>
        protected MultiChannelIvSweepMonitorSetup(MultiChannelIvSweepMonitorSetup x)
            : base(x)
        {
            this.mode = x.mode;

            this.timeStampName = x.timeStampName;
        }

        /// <summary>
        /// Explicit interface member that exposes the inherited Sequence as an
        /// IMonitorSetupSequence.
        /// </summary>
        IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence
        {
            get
            {
                return Sequence;
            }
        }

        public Modes Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string TimeStampName
        {
            get
            {
                return timeStampName;
            }
            set
            {
                // Trims the input and turns null or whitespace into empty. For example, "  t " is
                // stored as "t", while "  " becomes "" and turns the time stamp off.
                timeStampName = (value != null && (value = value.Trim()).Length > 0)
                    ? value : string.Empty;
            }
        }

        public override object Clone()
        {
            return new MultiChannelIvSweepMonitorSetup(this);
        }

        /// <summary>
        /// Adds the time-stamp descriptor only when a name is set. It rejects a null collection and
        /// throws DuplicateDataNameException if an equal descriptor is already present.
        /// </summary>
        public void CollectTimeStampData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            if (timeStampName.Length > 0)
            {
                var descriptor = this.CreateTimeStamp();

                if (collection.IndexOf(descriptor) >= 0)
                {
                    throw new DuplicateDataNameException(descriptor.Name);
                }

                collection.Add(descriptor);
            }
        }

        /// <summary>
        /// Walks the sequence in order and builds the decoder list for the IEEE754 reader. A
        /// channel without a decoder for the selection is disabled. A NullSmu channel adds nothing
        /// and keeps its Enabled flag.
        /// </summary>
        public override IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            var decoders = new System.Collections.ArrayList();

            // Built once per call and set to null after its first use, so only the first enabled
            // channel carries the real time-stamp decoder.
            var timeStampDscr = timeStampName.Length > 0 ? this.CreateTimeStamp() : null;

            for (int index = 0; index < this.sequence.Count; ++index)
            {
                var decoder = sequence[index].SelectDatum(selection);

                // Not in the selection, so the channel is disabled and SetUp skips it.
                if (decoder == null)
                {
                    sequence[index].Enabled = false;
                }
                else if (!(sequence[index].ChannelUnit is NullSmu))
                {
                    // On time-stamp-capable mainframes, a slot is reserved in front of each
                    // enabled channel's own decoder.
                    if (base.Context.Configuration.MainFrame.TimeStampCapable)
                    {
                        if (timeStampDscr != null)
                        {
                            try
                            {
                                // An ArgumentException raised here is reported as
                                // DuplicateDataNameException naming the time-stamp datum.
                                decoders.Add(new SweepTimeStampDecoder(timeStampDscr));
                            }
                            catch (System.ArgumentException)
                            {
                                throw new DuplicateDataNameException(timeStampDscr.Name);
                            }

                            // Later channels get a NullChannelDataDecoder placeholder instead. For
                            // example, with a name set and three enabled channels the list is
                            // [time stamp, ch1, null decoder, ch2, null decoder, ch3].
                            timeStampDscr = null;
                        }
                        else
                        {
                            decoders.Add(new NullChannelDataDecoder());
                        }
                    }

                    sequence[index].Enabled = true;

                    try
                    {
                        decoders.Add(decoder);
                    }
                    catch (System.ArgumentException)
                    {
                        throw new DuplicateDataNameException(decoder.DatumDscr.Name);
                    }
                }
            }

            // The cast to ChannelDataDecoder[] requires every entry to be a ChannelDataDecoder.
            // The decoder order mirrors the channel order built above.
            return new DataFmtIEEE754Reader(Context.Cuios.ToArray(), Context.Cuios.ToArray(), (ChannelDataDecoder[])decoders.ToArray(typeof(ChannelDataDecoder)));
        }

        /// <summary>
        /// Sends an arm count of 1 and a trigger count of steps to every monitored channel, writing
        /// through the Cuios entry for that channel's frame. The value of steps is passed on
        /// without checks.
        /// </summary>
        public void ApplyTriggerCount(int steps)
        {
            var selection = sequence.GetMonitoredChannels();

            var armAcqCoun = new ArmAcqCoun();
            armAcqCoun.Count = 1;
            var trigAcqCoun = new TrigAcqCoun();
            trigAcqCoun.Count = steps;

            foreach (Channel channel in selection)
            {
                var frameIndex = channel.FrameIndex;

                // Both command objects are reused across channels; only their target channel
                // changes before each pair of writes.
                armAcqCoun.Channel = trigAcqCoun.Channel = channel;
                Context.Cuios[frameIndex].Write(armAcqCoun);
                Context.Cuios[frameIndex].Write(trigAcqCoun);
            }
        }

        /// <summary>
        /// Presets first, then rejects an empty monitor list before any channel is configured.
        /// </summary>
        public override void SetUp()
        {
            this.Preset();

            var monitored = sequence.GetMonitoredChannels();

            // Throws IvStaircaseSweepMonitoringException when no channel is monitored.
            this.Preset(monitored);

            for (int index = 0; index < this.sequence.Count; ++index)
            {
                var setup = this.sequence[index];

                // NullSmu placeholders are skipped whatever their Enabled flag.
                if (setup.ChannelUnit is NullSmu)
                {
                    continue;
                }

                var smuSetup = setup as SmuIvMonitorSetup;

                if (smuSetup != null)
                {
                    if (smuSetup.Enabled)
                    {
                        // Pulsed uses SetUpForPulsed; any other value, including Staircase, uses
                        // the plain SetUp.
                        switch (mode)
                        {
                            case Modes.Pulsed:
                                smuSetup.SetUpForPulsed();
                                break;

                            // ASSERT OTHERWISE: Modes.Staircase;

                            default:
                                smuSetup.SetUp();
                                break;
                        }
                    }
                }
                else
                {
                    // Non-SMU monitor setups ignore the mode and run their own SetUp when enabled.
                    if (setup.Enabled)
                    {
                        setup.SetUp();
                    }
                }
            }
            this.SetupTimeStamp();
        }

        private void SetupTimeStamp()
        {
        }

        /// <summary>
        /// Only validates the list and changes nothing.
        /// </summary>
        private void Preset(ChannelCollection monitored)
        {
            if (monitored.Count == 0)
            {
                throw new IvStaircaseSweepMonitoringException();
            }
        }

        /// <summary>
        /// CollectTimeStampData and SelectData both call this, so for the same name they produce
        /// equal descriptors.
        /// </summary>
        private DatumDescriptor CreateTimeStamp()
        {
            return SweepTimeStampDecoder.CreateDatum(timeStampName, 0, 1.0);
        }

        /// <summary>
        /// Sweep output style; Staircase is the constructor default.
        /// </summary>
        public enum Modes
        {
            Staircase,
            Pulsed,
        }
    }
}
