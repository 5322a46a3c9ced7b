/*
 * Configures multi-channel SMU monitoring for time-sampled I/V measurements. A SmuSamplingSetup
 * must be attached through Associate before SelectData, SetUp or ApplyTriggerForSampling, because
 * those read its hold time, interval, duration and sample count. SelectData builds the decoder
 * list, with a time-stamp column or a null slot first, and enables or disables each sequence entry
 * to match the selection. SetUp then checks the limits and configures the entries, and
 * ApplyTriggerForSampling writes arm and trigger commands for each monitored channel. A Clone
 * keeps the time-stamp name but drops the sampling association.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using Agilent.B1500.DataModels;

	using System;
	using System.Collections;

	public class IvtSamplingMonitorSetup : MultiChannelMonitorSetup, IIvtSamplingMonitorSetup, IMultiChannelSmuMonitorSetup
	{
		IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence {get{return this.Sequence;}}
		
		public const string DefaultTimeStampName = "Time";
		private string timeStampName;
		
		public string TimeStampName
		{
			get{return this.timeStampName;}
			// Null or whitespace becomes an empty string, which turns off the time-stamp column in
			// CollectTimeStampData and SelectData; other values are stored trimmed, so " Time "
			// becomes "Time".
			set{this.timeStampName = ((value != null) && ((value = value.Trim()).Length != 0)) ? value : string.Empty;}
		}

		/// <summary>
		/// Upper bound on monitored channels times sample count, checked in Preset; checkPeriod
		/// also uses it as the interval limit.
		/// </summary>
		public const int MaxMonitoringTotal = 100000;
		/// <summary>
		/// Set only by Associate; it stays null until then and is null again in every copy.
		/// </summary>
		private SmuSamplingSetup sampling;

		public IvtSamplingMonitorSetup() : this(new NullSetupContext())
		{
		}

		public IvtSamplingMonitorSetup(ISetupContext context) : this(context, new MonitorSetupSequence())
		{
		}

		public IvtSamplingMonitorSetup(ISetupContext context, MonitorSetupSequence sequence) : base(context, sequence)
		{
			this.timeStampName = DefaultTimeStampName;
			this.sampling = null;
		}

		protected IvtSamplingMonitorSetup(IvtSamplingMonitorSetup x) : base(x)
		{
			this.timeStampName = x.timeStampName;
			// The copy starts unassociated, so Associate must be called again before the copy can
			// sample.
			this.sampling = null;
		}

		public override object Clone()
		{
			return new IvtSamplingMonitorSetup(this);
		}

		public void Associate(SmuSamplingSetup sampling)
		{
			this.sampling = sampling;
		}

		/// <summary>
		/// The descriptor is added only when the name is non-empty; if the collection already holds
		/// it, DuplicateDataNameException is thrown and nothing is added.
		/// </summary>
		public void CollectTimeStampData(DatumDescriptorSet collection)
		{
			Throw.ForNull(collection);
			if (0 < this.timeStampName.Length)
			{
				DatumDescriptor datum = CreateTimeStamp();
				if (0 <= collection.IndexOf(datum))
				{
					throw new DuplicateDataNameException(datum.Name);
				}
				collection.Add(datum);
			}
		}

		public override IChannelDataReader SelectData(DatumDescriptorSet selection)
		{
			ArrayList decoders = new ArrayList();
			// The time-stamp decoder takes the first slot when the selection contains it;
			// otherwise a NullChannelDataDecoder fills that slot.
			DatumDescriptor datum = 0 < this.timeStampName.Length ? CreateTimeStamp() : null;
			if ((datum != null) && (0 <= selection.IndexOf(datum)))
			{
				try
				{
					// The sampling association must exist here, because its HoldTime and Interval
					// feed the decoder.
					decoders.Add(new SamplingNumberDataDecoder(datum, this.sampling.HoldTime.Value, this.sampling.Interval.Value));
				}
				catch (ArgumentException)
				{
					throw new DuplicateDataNameException(datum.Name);
				}
			}
			else
			{
				decoders.Add(new NullChannelDataDecoder());
			}
			for (int i = 0; i < base.sequence.Count; i++)
			{
				if (!(base.sequence[i].ChannelUnit is NullSmu))
				{
					ChannelDataDecoder decoder = base.sequence[i].SelectDatum(selection);
					// A channel with no selected datum is disabled, so GetMonitoredChannels leaves
					// it out of SetUp and the trigger commands.
					if (decoder == null)
					{
						base.sequence[i].Enabled = false;
						continue;
					}
					base.sequence[i].Enabled = true;
					try
					{
						decoders.Add(decoder);
					}
					catch (ArgumentException)
					{
						throw new DuplicateDataNameException(decoder.DatumDscr.Name);
					}
				}
			}
			// The same Cuios array is passed for both reader arguments, and the decoders keep list
			// order with the first slot ahead of the channel data.
			return new DataFmtIEEE754Reader(base.Context.Cuios.ToArray(), base.Context.Cuios.ToArray(), ((ChannelDataDecoder[])(decoders.ToArray(typeof(ChannelDataDecoder)))));
		}

		public override void SetUp()
		{
			this.Preset();
			ChannelCollection monitored = base.sequence.GetMonitoredChannels();
			// Throws when no channel is enabled or the sample total is too large, before any
			// channel is configured.
			this.Preset(monitored);
			int i;
			for (i = 0; i < base.sequence.Count; i++)
			{
				ChannelUnitMonitorSetup setup = base.sequence[i];
				if (!(base.sequence[i].ChannelUnit is NullSmu))
				{
					// IV setups are set up whatever their Enabled flag; other setups only when
					// enabled.
					SmuIvMonitorSetup iv = setup as SmuIvMonitorSetup;
					if (iv != null)
					{
						iv.SetUp();
						continue;
					}
					if (setup.Enabled)
					{
						setup.SetUp();
					}
				}
			}
		}

		private void checkPeriod()
		{
			ChannelUnitMonitorSetup[] setup = base.sequence.ToArray();
			// Starts at 10 µs and is raised to the largest per-channel minimum. For example,
			// channels reporting 20e-6 and 5e-6 give 20e-6.
			double minPeriod = 10e-6;
			for (int i = 0; i < setup.Length; i++)
			{
				double temp = setup[i].GetMinPriod(setup[i].ChannelUnit.Channel);
				if (minPeriod < temp)
				{
					minPeriod = temp;
				}
			}
			if ((sampling.Interval.Value < minPeriod) || (MaxMonitoringTotal < sampling.Interval.Value))
			{
				throw new SmuSamplingIntervalOutOfRangeException(minPeriod, MaxMonitoringTotal);
			}
		}

		public void ApplyTriggerForSampling()
		{
			// The interval check comes first, so an out-of-range interval throws before any
			// command is written.
			this.checkPeriod();
			ChannelCollection monitored = sequence.GetMonitoredChannels();

			ArmAcqCoun armAcqCoun = new ArmAcqCoun();
			armAcqCoun.Count = 1;

			ArmAcqSourDio2 armAcqSour = new ArmAcqSourDio2();
			ArmAcqDel armAcqDel = new ArmAcqDel();
			// Acquisition arms once, after base hold time plus hold time. For example, 0.01 s and
			// 0.5 s give a 0.51 s delay.
			armAcqDel.Delay = sampling.BaseHoldTime.Value + sampling.HoldTime.Value;

			TrigAcqCoun trigAcqCoun = new TrigAcqCoun();
			// Each arm then takes SampleCount triggers, paced by the timer at the sampling
			// interval with no extra trigger delay.
			trigAcqCoun.Count = sampling.SampleCount;

			TrigAcqSourTimer trigAcqSour = new TrigAcqSourTimer();
			TrigAcqTim trigAcqTim = new TrigAcqTim();
			trigAcqTim.Period = sampling.Interval.Value;
			TrigAcqDel trigAcqDel = new TrigAcqDel();
			trigAcqDel.Delay = 0.0;

			foreach (Channel channel in monitored)
			{
				int index = channel.FrameIndex;
				// The same command objects are reused: each is retargeted at the channel, then
				// written to the control unit at that channel's FrameIndex.
				armAcqCoun.Channel = armAcqSour.Channel = armAcqDel.Channel = trigAcqCoun.Channel = trigAcqSour.Channel = trigAcqTim.Channel = trigAcqDel.Channel = channel;
				((ICommandWriter)this.Context.Cuios[index]).Write(armAcqCoun);
				((ICommandWriter)this.Context.Cuios[index]).Write(armAcqSour);
				((ICommandWriter)this.Context.Cuios[index]).Write(armAcqDel);
				((ICommandWriter)this.Context.Cuios[index]).Write(trigAcqCoun);
				((ICommandWriter)this.Context.Cuios[index]).Write(trigAcqSour);
				((ICommandWriter)this.Context.Cuios[index]).Write(trigAcqTim);
				((ICommandWriter)this.Context.Cuios[index]).Write(trigAcqDel);
			}
		}
		
		private DatumDescriptor CreateTimeStamp()
		{
			// Without an association the time axis defaults to 0 to 1. Otherwise it runs from hold
			// time to hold time plus duration, so 0.5 s and 2 s give 0.5 to 2.5.
			double startVal = (this.sampling == null) ? 0.0 : this.sampling.HoldTime.Value;
			double stopVal = (this.sampling == null) ? 1.0 : this.sampling.Duration.Value + startVal;
			return SamplingNumberDataDecoder.CreateDatum(this.timeStampName, startVal, stopVal);
		}

		private void Preset(ChannelCollection monitored)
		{
			if (monitored.Count == 0)
			{
 				throw new IvtSamplingMonitoringException();
			}
			// For example, 4 channels at 30000 samples gives 120000, which exceeds the limit and
			// throws.
			if (MaxMonitoringTotal < (monitored.Count * sampling.SampleCount))
			{
				throw new IvtSamplingMonitoringTotalOutOfRangeException(1, MaxMonitoringTotal);
			}
		}

		private int PredicateMonitorCount()
		{
			return base.sequence.GetMonitoredChannels().Count;
		}
	}
}
