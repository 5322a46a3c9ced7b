/*
 * Configures the monitor side of an I/V sweep across a sequence of per-channel monitor setups,
 * with Mode choosing staircase or pulsed behaviour. SetUp checks that at least one channel is
 * monitored and then configures each enabled channel. ApplyTriggerCount writes arm and trigger
 * counts to each monitored channel's frame. CollectTimeStampData and SelectData share the trimmed
 * time-stamp name: the first adds its datum to the offered data, and the second builds the decoder
 * list for the IEEE 754 reader, enabling or disabling each channel along the way.
 */
using System;
using System.Collections;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class IvSweepMonitorSetup : MultiChannelMonitorSetup, IIvSweepMonitorSetup, IMultiChannelSmuMonitorSetup
	{
		/// <summary>
		/// Staircase is the default; SetUp and FixUpImRanging treat Pulsed and PulseBiased alike.
		/// </summary>
		public enum Modes
		{
			Staircase = 0,
			Pulsed = 1,
			PulseBiased = 2
		}
		private Modes mode = Modes.Staircase;
		/// <summary>
		/// Empty means no time stamp is offered or decoded.
		/// </summary>
		private string timeStampName = string.Empty;
		public IvSweepMonitorSetup() : this(new NullSetupContext())
		{
		}
		public IvSweepMonitorSetup(ISetupContext context) : this(context, new MonitorSetupSequence())
		{
		}
		protected IvSweepMonitorSetup(ISetupContext context, MonitorSetupSequence sequence) : base(context, sequence)
		{
		}
		/// <summary>
		/// Copy constructor behind Clone; the base copies the inherited state, and only the two
		/// fields of this class are copied here.
		/// </summary>
		protected IvSweepMonitorSetup(IvSweepMonitorSetup x) : base(x)
		{
			mode = x.mode;
			timeStampName = x.timeStampName;
		}
		IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence
		{
			get
			{
				return Sequence;
			}
		}
		public Modes Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}
		public string TimeStampName
		{
			get
			{
				return timeStampName;
			}
			set
			{
				// Trims the value, and null or blank becomes empty, so "  t " is stored as "t" and
				// "   " as "".
				timeStampName = (value = ((value != null) ? value.Trim() : null)) != null && value.Length > 0 ? value : string.Empty;
			}
		}
		public override object Clone()
		{
			return new IvSweepMonitorSetup(this);
		}
		public void CollectTimeStampData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);
			// No datum is added when the name is empty, and a datum already in the collection is
			// reported as a duplicate rather than added twice.
			if (timeStampName.Length > 0)
			{
				DatumDescriptor datumDescriptor = CreateTimeStamp();
				if (collection.IndexOf(datumDescriptor) >= 0)
				{
					throw new DuplicateDataNameException(datumDescriptor.Name);
				}
				collection.Add(datumDescriptor);
			}
		}
		public override IChannelDataReader SelectData(DatumDescriptorSet selection)
		{
			ArrayList arrayList = new ArrayList();
			// The time-stamp datum is handed out once and then set to null, so only the first
			// active channel gets a real time-stamp decoder.
			DatumDescriptor datumDescriptor = (timeStampName.Length > 0) ? CreateTimeStamp() : null;
			for (int i = 0; i < sequence.Count; i++)
			{
				ChannelDataDecoder channelDataDecoder = sequence[i].SelectDatum(selection);
				// Channels whose data is not selected are disabled, so SetUp skips them.
				if (channelDataDecoder == null)
				{
					sequence[i].Enabled = false;
				}
				else if (!(sequence[i].ChannelUnit is NullSmu))
				{
					// On time-stamp-capable mainframes every active channel gets a leading decoder
					// slot. With three active channels and name "t" the list is [stamp, ch0, null,
					// ch1, null, ch2]. With an empty name every leading slot is a
					// NullChannelDataDecoder, and without the capability the list is [ch0, ch1,
					// ch2].
					if (Context.Configuration.MainFrame.TimeStampCapable)
					{
						if (datumDescriptor != null)
						{
							try
							{
								arrayList.Add(new SweepTimeStampDecoder(datumDescriptor));
							}
							catch (ArgumentException)
							{
								throw new DuplicateDataNameException(datumDescriptor.Name);
							}
							datumDescriptor = null;
						}
						else
						{
							arrayList.Add(new NullChannelDataDecoder());
						}
					}
					sequence[i].Enabled = true;
					try
					{
						arrayList.Add(channelDataDecoder);
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(channelDataDecoder.DatumDscr.Name);
					}
				}
			}
			// Decoders are passed in sequence order, with each optional time-stamp slot ahead of
			// its channel.
			return new DataFmtIEEE754Reader(Context.Cuios.ToArray(), Context.Cuios.ToArray(), (ChannelDataDecoder[])arrayList.ToArray(typeof(ChannelDataDecoder)));
		}
		public void ApplyTriggerCount(int steps)
		{
			ChannelCollection monitoredChannels = sequence.GetMonitoredChannels();
			// One arm and a trigger count of steps are sent to every monitored channel; the two
			// command objects are reused, and only their Channel changes per iteration.
			ArmAcqCoun armAcqCoun = new ArmAcqCoun();
			armAcqCoun.Count = 1;
			TrigAcqCoun trigAcqCoun = new TrigAcqCoun();
			trigAcqCoun.Count = steps;
			foreach (Channel channel in monitoredChannels)
			{
				// Each command goes to the Cuios entry at the channel's frame index.
				int frameIndex = channel.FrameIndex;
				armAcqCoun.Channel = (trigAcqCoun.Channel = channel);
				((ICommandWriter)Context.Cuios[frameIndex]).Write(armAcqCoun);
				((ICommandWriter)Context.Cuios[frameIndex]).Write(trigAcqCoun);
			}
		}
		public override void SetUp()
		{
			Preset();
			ChannelCollection monitoredChannels = sequence.GetMonitoredChannels();
			// Throws IvStaircaseSweepMonitoringException when no channel is monitored, before any
			// channel is configured.
			Preset(monitoredChannels);
			for (int i = 0; i < sequence.Count; i++)
			{
				ChannelUnitMonitorSetup channelUnitMonitorSetup = sequence[i];
				// NullSmu entries are never configured.
				if (!(channelUnitMonitorSetup.ChannelUnit is NullSmu))
				{
					SmuIvMonitorSetup smuIvMonitorSetup = channelUnitMonitorSetup as SmuIvMonitorSetup;
					if (smuIvMonitorSetup != null)
					{
						// Disabled SMU monitors, such as channels that SelectData deselected, are
						// skipped.
						if (!smuIvMonitorSetup.Enabled)
						{
							continue;
						}
						// Pulsed and PulseBiased share the pulsed setup; Staircase uses the plain
						// one.
						switch (mode)
						{
							case Modes.Pulsed:
							case Modes.PulseBiased:
								smuIvMonitorSetup.SetUpForPulsed();
								break;
							default:
								smuIvMonitorSetup.SetUp();
								break;
						}
					}
					else if (channelUnitMonitorSetup.Enabled)
					{
						channelUnitMonitorSetup.SetUp();
					}
				}
			}
			SetupTimeStamp();
		}
		public void FixUpImRanging(CurrentComplianceTable table)
		{
			for (int i = 0; i < sequence.Count; i++)
			{
				SmuIvMonitorSetup smuIvMonitorSetup = sequence[i] as SmuIvMonitorSetup;
				if (smuIvMonitorSetup != null)
				{
					switch (mode)
					{
						case Modes.Pulsed:
						case Modes.PulseBiased:
							break;
						default:
							// Only staircase mode fixes up the current monitor's ranging. Pulsed
							// modes leave the ranging as it is.
							if (smuIvMonitorSetup.Effective == SmuIvMonitorSetup.SetupSwitch.IMonitor)
							{
								smuIvMonitorSetup.IMonitor.FixUpImRanging(table);
								continue;
							}
							continue;
					}
				}
			}
		}
		private void SetupTimeStamp()
		{
		}
		private void Preset(ChannelCollection monitored)
		{
			if (monitored.Count == 0)
			{
				throw new IvStaircaseSweepMonitoringException();
			}
		}
		private DatumDescriptor CreateTimeStamp()
		{
			// Builds a new descriptor from the current name on each call; CollectTimeStampData and
			// SelectData both rely on it.
			return SweepTimeStampDecoder.CreateDatum(timeStampName, 0.0, 1.0);
		}
	}
}
