/*
 * Builds the monitoring side of an IV list sweep: it reports an optional sweep time stamp as
 * output data, chooses decoders for the selected channel data, and programs the instruments for
 * the chosen mode. SelectData runs over the sequence of channel-unit setups, enables each unit
 * that has a selected datum, disables each one that has none, and builds one decoder list for an
 * IEEE754 reader. When the mainframe can time-stamp, a slot comes before each channel decoder, and
 * only the first slot carries the time stamp. SetUp presets, requires at least one monitored
 * channel, and then sets up each enabled unit.
 */
using System;
using System.Collections;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class IvListSweepMonitorSetup : MultiChannelMonitorSetup, IIvListSweepMonitorSetup, IMultiChannelSmuMonitorSetup
    {
        /// <summary>
        /// Chooses which setup call SetUp makes on each enabled SmuIvMonitorSetup.
        /// </summary>
        public enum Modes
        {
            // Do not change numeric values!
            MultiChanneled = 0,
            Pulsed = 1
        }

        private Modes mode = Modes.MultiChanneled;
        /// <summary>
        /// An empty name means no time stamp datum is collected or decoded.
        /// </summary>
        private string timeStampName = string.Empty;

        #region ctor

        public IvListSweepMonitorSetup(ISetupContext context)
            : this(context, new MonitorSetupSequence())
        {
        }

        protected IvListSweepMonitorSetup(ISetupContext context, MonitorSetupSequence sequence)
            : base(context, sequence)
        {
        }

        /// <summary>
        /// The base copy constructor handles the rest of the state; only the mode and the time
        /// stamp name are copied here.
        /// </summary>
        protected IvListSweepMonitorSetup(IvListSweepMonitorSetup x)
            : base(x)
        {
            mode = x.mode;
            timeStampName = x.timeStampName;
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Gives the base sequence to callers that use the IMultiChannelSmuMonitorSetup interface.
        /// </summary>
        IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence => base.Sequence;

        public Modes Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public string TimeStampName
        {
            get { return timeStampName; }
            // Null or whitespace becomes empty, which turns the time stamp off.
            set { timeStampName = value == null ? string.Empty : value.Trim(); }
        }

        #endregion

        #region Public Method

        public override object Clone()
        {
            return new IvListSweepMonitorSetup(this);
        }

        /// <summary>
        /// Adds the time stamp descriptor only when a name is set, and throws rather than add a
        /// second datum with the same descriptor.
        /// </summary>
        public void CollectTimeStampData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            if (timeStampName.Length > 0)
            {
                DatumDescriptor descriptor = CreateTimeStamp();

                // Extra protection against conflicted name but normally should not catch anything.
                // Because embedded data should have been cleared.
                if (0 <= collection.IndexOf(descriptor))
                {
                    throw new DuplicateDataNameException(descriptor.Name);
                }

                collection.Add(descriptor);
            }
        }

        public override IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            ArrayList decoderContainer = new ArrayList();
            // Holds the time stamp datum until the first selected channel takes it, then becomes
            // null. For three selected channels on a time-stamp-capable mainframe the list is
            // [stamp, d0, null, d1, null, d2].
            DatumDescriptor taggedTimeStamp = timeStampName.Length > 0 ? CreateTimeStamp() : null;

            for (int i = 0; i < sequence.Count; i++)
            {
                ChannelDataDecoder decoder = sequence[i].SelectDatum(selection);

                // A null decoder means this unit's datum was not selected, so the unit is turned
                // off for the measurement.
                if (decoder == null)
                {
                    // Suppress if it has not been selected
                    sequence[i].Enabled = false;
                }
                else if (!(sequence[i].ChannelUnit is NullSmu))
                {
                    // Without time stamp support no slot is added, and the list holds only channel
                    // decoders.
                    if (Context.Configuration.MainFrame.TimeStampCapable)
                    {
                        if (taggedTimeStamp != null)
                        {
                            try
                            {
                                decoderContainer.Add(new SweepTimeStampDecoder(taggedTimeStamp));
                            }
                            catch (ArgumentException)
                            {
                                // Any ArgumentException raised while adding the decoder is
                                // reported as a duplicate data name.
                                throw new DuplicateDataNameException(taggedTimeStamp.Name);
                            }

                            // Clearing this makes every later channel get a
                            // NullChannelDataDecoder, so the stamp is decoded only once.
                            taggedTimeStamp = null;
                        }
                        else
                        {
                            decoderContainer.Add(new NullChannelDataDecoder());
                        }
                    }

                    sequence[i].Enabled = true;

                    try
                    {
                        decoderContainer.Add(decoder);
                    }
                    catch (ArgumentException)
                    {
                        throw new DuplicateDataNameException(decoder.DatumDscr.Name);
                    }
                }
            }

            // The decoder order here must match the order of the channel units in the sequence.
            return new DataFmtIEEE754Reader(Context.Cuios.ToArray(), Context.Cuios.ToArray(), (ChannelDataDecoder[])decoderContainer.ToArray(typeof(ChannelDataDecoder)));
        }

        /// <summary>
        /// Sets each monitored channel to one arm and to `steps` acquisition triggers. Both
        /// commands go to the writer for that channel's frame. The same two command objects are
        /// reused, and only their Channel is changed before each pair of writes.
        /// </summary>
        public void ApplyTriggerCount(int steps)
        {
            ChannelCollection channels = sequence.GetMonitoredChannels();

            ArmAcqCoun arm = new ArmAcqCoun();
            arm.Count = 1;

            TrigAcqCoun trig = new TrigAcqCoun();
            trig.Count = steps;

            foreach (Channel channel in channels)
            {
                int frameIndex = channel.FrameIndex;
                arm.Channel = trig.Channel = channel;
                ((ICommandWriter)Context.Cuios[frameIndex]).Write(arm);
                ((ICommandWriter)Context.Cuios[frameIndex]).Write(trig);
            }
        }

        public override void SetUp()
        {
            // The monitored channels are read before Preset runs.
            ChannelCollection monitoredChannels = sequence.GetMonitoredChannels();

            Preset();

            if (monitoredChannels.Count == 0)
            {
                throw new IvListSweepMonitoringException();
            }

            for (int i = 0; i < sequence.Count; i++)
            {
                ChannelUnitMonitorSetup x = sequence[i];

                // NullSmu units are skipped in both SelectData and SetUp, so their Enabled flag is
                // left as it was.
                if (!(x.ChannelUnit is NullSmu))
                {
                    SmuIvMonitorSetup iv = x as SmuIvMonitorSetup;

                    if (iv != null)
                    {
                        if (iv.Enabled)
                        {
                            switch (mode)
                            {
                            case Modes.Pulsed:
                                iv.SetUpForPulsed();
                                break;

                            case Modes.MultiChanneled:
                            // Any mode value other than Pulsed gets the multi-channel setup.
                            default:
                                iv.SetUp();
                                break;
                            }
                        }
                    }
                    else if (x.Enabled)
                    {
                        x.SetUp();
                    }
                }
            }
        }

        #endregion

        #region Helper

        private DatumDescriptor CreateTimeStamp()
        {
            return SweepTimeStampDecoder.CreateDatum(timeStampName, 0, 1);
        }

        #endregion
    }
}
