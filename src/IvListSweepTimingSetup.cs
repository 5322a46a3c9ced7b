/*
 * Turns list-sweep timing (hold time, per-step delays, pulse period) into trigger-system commands
 * written to one or more frame controllers in Context.Cuios. The timing values live in a swappable
 * intrinsic object: a staircase variant by default, and a pulse variant once Pulsed is set. Every
 * timing property, Inspect, Step and Clone work through that object. ApplyTo is the entry point
 * for programming hardware. It reduces the bias and monitor channels to the frames they occupy,
 * writes the delay and period commands first, and then picks one trigger-routing scheme based on
 * the frame layout and on whether a pulse sequence exists. Of the routing helpers,
 * applyTimerTrigger and applyDioTrigger end by calling applyMainTrigger, and the two one-internal
 * variants start from applyDioTrigger before adding their internal-line commands.
 */
using System;
using Agilent.B1500.Instrumentation;
using Agilent.B1500.DataModels;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {

	/// <summary>
	/// Frame indexes taken from channels are used directly as indexes into Context.Cuios and into
	/// four-entry arrays in the routing helpers, so they are expected to lie between 0 and 3.
	/// </summary>
	public class IvListSweepTimingSetup : Setup, Spa::ServiceInterface.IIvListSweepTimingSetup {
		/// <summary>
		/// The runtime type of this object encodes the pulsed state, so SetPulsed replaces it
		/// rather than changing it, and an object read from it before a swap no longer belongs to
		/// this setup.
		/// </summary>
		private SmuListSweepTimingIntrinsic intrinsic;

		public IvListSweepTimingSetup(ISetupContext context)
			: base(context) {
			// New setups start unpulsed, with the staircase variant.
			this.intrinsic = new SmuIvStaircaseListSweepTimingIntrinsic();
		}

		protected IvListSweepTimingSetup(IvListSweepTimingSetup x)
			: base(x) {
			// The copy gets its own cloned intrinsic instead of sharing the source's object; the
			// cast requires Clone to return a SmuListSweepTimingIntrinsic subtype.
			this.intrinsic = (SmuListSweepTimingIntrinsic)x.intrinsic.Clone();
		}

		public bool Pulsed {
			// Pulsed has no field of its own; it is read from the intrinsic's type, so it always
			// agrees with what SetPulsed last installed.
			get { return this.intrinsic is SmuIvPulseListSweepTimingIntrinsic; }
			set {this.SetPulsed(value);}
		}

		/// <summary>
		/// The Value of this hold time is used as the arm delay for both transition and acquisition
		/// by applyTriggerTimingParameters, applyTimerTrigger and applyDioTrigger.
		/// </summary>
		public virtual IQualifiedDouble HoldTime {
			get { return this.intrinsic.HoldTime; }
			set { this.intrinsic.HoldTime = value; }
		}

		public IQualifiedDouble[] HoldTimes {
			get { return this.intrinsic.HoldTimes; }
		}

		/// <summary>
		/// When no pulse sequence exists, applyTriggerTimingParameters reads only entry [0][0] of
		/// this table, as the first trigger delay.
		/// </summary>
		public virtual QualifiedDoubleTable DelayTime {
			get { return this.intrinsic.DelayTime; }
			set { this.intrinsic.DelayTime = value; }
		}

		public IQualifiedDouble[] DelayTimes {
			get { return this.intrinsic.DelayTimes; }
		}

		public virtual IQualifiedDouble DelayTimeSclr {
			get { return this.intrinsic.DelayTimeSclr; }
			set { this.intrinsic.DelayTimeSclr = value; }
		}

		public IQualifiedDouble[] DelayTimeSclrs {
			get { return this.intrinsic.DelayTimeSclrs; }
		}

		public int Count { get { return this.intrinsic.Count; } }

		public void Inspect() { this.intrinsic.Inspect(); }

		/// <summary>
		/// Only a pulse intrinsic accepts the association, so this call has no effect unless Pulsed
		/// is already true when it is made.
		/// </summary>
		public void Associate(MultiChannelIvPulseSetup pulse) {
			SmuIvPulseListSweepTimingIntrinsic pulsedTimings = this.intrinsic as SmuIvPulseListSweepTimingIntrinsic;
			if (pulsedTimings != null) {
				pulsedTimings.Associate(pulse);
			}
		}

		/// <summary>
		/// Returns the commands for one sweep step exactly as the intrinsic's ToCommands builds
		/// them; the shape of the jagged array is defined there.
		/// </summary>
		public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] Step(int index) {
			return this.intrinsic.ToCommands(index);
		}
		
		/// <summary>
		/// The variant is switched only on an actual change, and each new intrinsic is built from
		/// the current one, so setting the same value twice keeps the existing object.
		/// </summary>
		private void SetPulsed(bool pulsed) {
			if (pulsed) {
				if (!(this.intrinsic is SmuIvPulseListSweepTimingIntrinsic)) {
					this.intrinsic = new SmuIvPulseListSweepTimingIntrinsic(this.intrinsic);
				}
			} else {
				if (this.intrinsic is SmuIvPulseListSweepTimingIntrinsic) {
					this.intrinsic = new SmuIvStaircaseListSweepTimingIntrinsic(this.intrinsic);
				}
			}
		}

		public override object Clone() {
			return new IvListSweepTimingSetup(this);
		}

		/// <summary>
		/// SetUp only runs the intrinsic's Inspect; writing commands to the frames happens
		/// separately, through ApplyTo.
		/// </summary>
		public override void SetUp() {
			this.intrinsic.Inspect();
		}

		/// <summary>
		/// Returns the largest minimum period: a 10 µs floor, raised by each bias and monitor
		/// channel setup's GetMinPriod for its own channel. For example, channels reporting 5e-6
		/// and 2e-5 give 2e-5, and with no channels the result is 1e-5.
		/// </summary>
		private double getMinPeriod(MultiChannelBiasSetup bias, IvListSweepMonitorSetup monitor) {
			double minPeriod = 10.0e-6;
			ChannelUnitBiasSetup[] setups = bias.Sequence.ToArray();
			for(int i=0;i<setups.Length;i++) {
				double subMinPeriod = setups[i].GetMinPriod(setups[i].ChannelUnit.Channel);
				if(minPeriod < subMinPeriod) minPeriod = subMinPeriod;
			}
			ChannelUnitMonitorSetup[] monitorSetups = monitor.sequence.ToArray();
			for (int i = 0; i < monitorSetups.Length; i++) {
				double subMinPeriod = monitorSetups[i].GetMinPriod(monitorSetups[i].ChannelUnit.Channel);
				if (minPeriod < subMinPeriod) minPeriod = subMinPeriod;
			}
			return minPeriod;
		}

		/// <summary>
		/// Builds one transition command set (arm delay, trigger delay, timer period, internal
		/// source) and a matching acquisition set. It writes the transition set to each bias
		/// channel's frame and the acquisition set to each monitor channel's frame. Each command
		/// object is created once and reused, with its Channel, and sometimes its Delay, changed
		/// before every write. isSingle is true only when bias and monitor share one frame. At
		/// least one bias channel is required, which ApplyTo ensures.
		/// </summary>
		private void applyTriggerTimingParameters(MultiChannelBiasSetup bias, IvListSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc, bool isSingle) {
			double minPeriod = getMinPeriod(bias, monitor);
			
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel armTransDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel();
			// Both arm delays take the hold time, so transitions and acquisitions wait the same
			// time after arming.
			armTransDel.Delay = this.intrinsic.HoldTime.Value;
			
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranDel trigTransDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranDel();
			// Trigger delays start at 0; the pulse branch below or the per-channel loops may
			// replace them.
			trigTransDel.Delay = 0.0;
			
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranTim trigTransTim = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranTim();
			trigTransTim.Period = minPeriod;
			
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourAint trigSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourAint();
			
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel armAcqDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel();
			armAcqDel.Delay = this.intrinsic.HoldTime.Value;
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqDel trigAcqDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqDel();
			trigAcqDel.Delay = 0.0;
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqTim trigAcqTim = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqTim();
			trigAcqTim.Period = minPeriod;
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourAint trigAcqSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourAint();
			
			// With a pulse sequence, timing follows the first pulse entry only. Its delay becomes
			// the transition trigger delay. The acquisition delay is either MeasurementDelayTime,
			// or, when that is exactly 0, the pulse delay plus duration minus the high-speed ADC
			// equivalent aperture time.
			if (pulse.Sequence.Count > 0) {
				SmuPulseChannelSetup channel = pulse.Sequence[0].Pulse;
				trigTransDel.Delay = channel.DelayTime.Value;
				// Zero selects the computed delay. For example, delay 1e-3 s, duration 2e-3 s and
				// aperture 5e-4 s give an acquisition delay of 2.5e-3 s.
				if (pulse.MeasurementDelayTime.Value == 0.0) {
					trigAcqDel.Delay = trigTransDel.Delay;
					trigAcqDel.Delay += channel.Duration.Value;
					trigAcqDel.Delay -= adc.HsAdc.EquivalentApertureTime;
				}
				else {
					trigAcqDel.Delay = pulse.MeasurementDelayTime.Value;
				}
				
				// Both timer periods take the pulse period but never go below the channel minimum.
				// For example, a minPeriod of 2e-5 with a pulse period of 1e-5 yields 2e-5.
				trigAcqTim.Period = trigTransTim.Period = Math.Max(minPeriod, pulse.Period.Value);
			}

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection biasChannels = bias.CollectChannels();
			// This is the frame of the first collected bias channel; without a pulse sequence,
			// only channels in this frame receive the nonzero first delay.
			int biasFirstFrameIndex = biasChannels[0].FrameIndex;
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in biasChannels) {
				int frameIndex = channel.FrameIndex;
				// The four transition commands are retargeted to the current channel before being
				// written to its frame.
				armTransDel.Channel = trigTransDel.Channel = trigTransTim.Channel = trigSourAint.Channel = channel;
				Context.Cuios[frameIndex].Write(armTransDel);
				// The delay is recomputed per channel only without a pulse sequence; with one, the
				// pulse delay set above goes to every bias channel unchanged.
				if (pulse.Sequence.Count == 0) {
					//In the case of IV List Sweep with pulsed bias, VI Pulse settings are applied to 
					//TrigTranDel, TrigTranTim and TrigAcqTim, so that the first delay scalar is 
					//neglected and it be set to 0 for the channel from which the first transition 
					//trigger signal goes out.
					trigTransDel.Delay = (channel.FrameIndex == biasFirstFrameIndex) ? this.intrinsic.DelayTime[0][0] : 0.0;
				}
				Context.Cuios[frameIndex].Write(trigTransDel);
				Context.Cuios[frameIndex].Write(trigTransTim);
				Context.Cuios[frameIndex].Write(trigSourAint);
			}

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitorChannels = monitor.sequence.GetMonitoredChannels();
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitorChannels) {
				int frameIndex = channel.FrameIndex;
				// The four acquisition commands are retargeted to the current monitor channel
				// before being written.
				armAcqDel.Channel = trigAcqDel.Channel = trigAcqTim.Channel = trigAcqSourAint.Channel = channel;
				Context.Cuios[frameIndex].Write(armAcqDel);
				if (pulse.Sequence.Count == 0) {
					//In the case of IV List Sweep with pulsed bias, VI Pulse settings are applied to 
					//TrigAcqDel and TrigAcqTim, so that the first delay scalar is neglected 
					//and it be set to 0 for the frame from which the first acquisition trigger signal goes out.
					//However, when IV List Sweep command spans over multiple frames, each of which 
					//has acquisition channels, TrigAcqDel must be 0 for all frames except for the 
					//first one.
					if(isSingle){
						// The comparison is against the bias frame. isSingle guarantees that bias
						// and monitor occupy that same frame, so in this branch every monitor
						// channel receives DelayTime[0][0]. When isSingle is false, the delay set
						// earlier is written unchanged.
						trigAcqDel.Delay = (channel.FrameIndex == biasFirstFrameIndex) ? this.intrinsic.DelayTime[0][0] : 0.0;
					}
				}
				// Written on every monitor channel's frame, whether or not the delay was changed
				// above.
				Context.Cuios[frameIndex].Write(trigAcqDel);
				Context.Cuios[frameIndex].Write(trigAcqTim);
				Context.Cuios[frameIndex].Write(trigAcqSourAint);
			}
		}

		/// <summary>
		/// Single-frame routing. Every bias channel takes both its transition arm and trigger from
		/// the internal source, with its source trigger output off. Every monitor channel does the
		/// same for acquisition, with its sense trigger output off. No digital lines are
		/// configured.
		/// </summary>
		private void applyAutomaticInternalTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor) {
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourAint armTransSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourAint();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourAint trigTransSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourAint();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff sourToutStatOff = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff();
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in bias) {
				int frameIndex = channel.FrameIndex;
				armTransSourAint.Channel = trigTransSourAint.Channel = sourToutStatOff.Channel = channel;
				Context.Cuios[frameIndex].Write(armTransSourAint);
				Context.Cuios[frameIndex].Write(trigTransSourAint);
				Context.Cuios[frameIndex].Write(sourToutStatOff);
			}
			{
				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourAint armAcqSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourAint();
				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourAint trigAcqSourAint = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourAint();
				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff sensToutStatOff = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff();
				foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitor) {
					int frameIndex = channel.FrameIndex;
					armAcqSourAint.Channel = trigAcqSourAint.Channel = sensToutStatOff.Channel = channel;
					Context.Cuios[frameIndex].Write(armAcqSourAint);
					Context.Cuios[frameIndex].Write(trigAcqSourAint);
					Context.Cuios[frameIndex].Write(sensToutStatOff);
				}
			}
		}

		/// <summary>
		/// Used for multi-frame sweeps that have a pulse sequence. Monitor channels are armed
		/// through the Dio2 source, wait the hold time, then trigger from the timer; bias channels
		/// get the matching transition commands. The timer periods come from the TrigTranTim and
		/// TrigAcqTim commands that ApplyTo has applyTriggerTimingParameters write beforehand.
		/// Monitor commands are written before bias commands.
		/// </summary>
		private void applyTimerTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor) {
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourDio2 armAcqSourDio2 = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourDio2();

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel armAcqDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel();
			armAcqDel.Delay = this.intrinsic.HoldTime.Value;
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourTimer trigAcqSourTimer = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourTimer();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff sensToutStatOff = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff();

			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitor) {
				int frameIndex = channel.FrameIndex;
				armAcqSourDio2.Channel = armAcqDel.Channel = trigAcqSourTimer.Channel = sensToutStatOff.Channel = channel;
				Context.Cuios[frameIndex].Write(armAcqSourDio2);
				Context.Cuios[frameIndex].Write(armAcqDel);
				Context.Cuios[frameIndex].Write(trigAcqSourTimer);
				Context.Cuios[frameIndex].Write(sensToutStatOff);
			}

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourDio2 armTranSourDio2 = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourDio2();

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel armTranDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel();
			armTranDel.Delay = this.intrinsic.HoldTime.Value;
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourTimer trigTranSourTimer = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourTimer();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff sourToutStatOff = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff();

			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in bias) {
				int frameIndex = channel.FrameIndex;
				armTranSourDio2.Channel = armTranDel.Channel = trigTranSourTimer.Channel = sourToutStatOff.Channel = channel;
				Context.Cuios[frameIndex].Write(armTranSourDio2);
				Context.Cuios[frameIndex].Write(armTranDel);
				Context.Cuios[frameIndex].Write(trigTranSourTimer);
				Context.Cuios[frameIndex].Write(sourToutStatOff);
			}

			// The main trigger is written last, after every per-channel command on every frame.
			applyMainTrigger(bias, monitor);
		}

		private void applyOneInternalAcquireTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor, int lastTranFrame) {
			// The chain is built first, so the internal-line commands below are written after the
			// digital-line settings for the same channels.
			applyDioTrigger(bias, monitor);
			// This flag limits the SourToutSignInt write to a single bias channel, even when
			// several bias channels share lastTranFrame.
			bool sourToutSignInt1Applied = false;
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in bias) {
				if (channel.FrameIndex == lastTranFrame && !sourToutSignInt1Applied) {
					Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutSignInt sourToutSignInt = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutSignInt(1);
					sourToutSignInt.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(sourToutSignInt);
					sourToutSignInt1Applied = true;
				}
			}
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitor) {
				if (channel.FrameIndex == lastTranFrame) {
					Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourInt trigAcqSourInt = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourInt(1);
					trigAcqSourInt.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(trigAcqSourInt);
				}
			}
		}

		private void applyOneInternalTransitionTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor, int lastAcqFrame) {
			applyDioTrigger(bias, monitor);
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in bias) {
				if (channel.FrameIndex == lastAcqFrame) {
					Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourInt trigTranSourInt = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourInt(2);
					trigTranSourInt.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(trigTranSourInt);
				}
			}
			{
				bool sensToutSignInt2Applied = false;
				foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitor) {
					if (channel.FrameIndex == lastAcqFrame && !sensToutSignInt2Applied) {
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutSignInt sensToutSignInt = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutSignInt(2);
						sensToutSignInt.Channel = channel;
						Context.Cuios[channel.FrameIndex].Write(sensToutSignInt);
						sensToutSignInt2Applied = true;
					}
				}
			}
		}

		/// <summary>
		/// Links all frames through numbered digital lines. After writing arm commands (hold time,
		/// Dio2 arm source), it gives each frame an input and an output line number, where each
		/// frame's output number is the next frame's input number. Bias frames, in order of first
		/// appearance, take inputs 3, 4, and so on, and the last bias frame outputs on 7. Monitor
		/// frames take inputs 7, 8, and so on, and the last monitor frame outputs on 3, which is
		/// the first bias frame's input.
		/// </summary>
		private void applyDioTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor) {
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourDio2 armAcqSourDio2 = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqSourDio2();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel armAcqDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmAcqDel();
			armAcqDel.Delay = this.intrinsic.HoldTime.Value;

			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in monitor) {
				int frameIndex = channel.FrameIndex;
				armAcqSourDio2.Channel = armAcqDel.Channel = channel;
				Context.Cuios[frameIndex].Write(armAcqDel);
				Context.Cuios[frameIndex].Write(armAcqSourDio2);
			}

			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourDio2 armTranSourDio2 = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranSourDio2();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel armTranDel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ArmTranDel();
			armTranDel.Delay = this.intrinsic.HoldTime.Value;
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in bias) {
				int frameIndex = channel.FrameIndex;
				armTranSourDio2.Channel = armTranDel.Channel = channel;
				Context.Cuios[frameIndex].Write(armTranSourDio2);
				Context.Cuios[frameIndex].Write(armTranDel);
			}
			{
				// Per-frame line numbers, indexed by frame. -1 marks a frame not yet assigned, and
				// a frame index above 3 falls outside these arrays.
				int[] frameToDigIn = new int[4]  {-1,-1,-1,-1};
				int[] frameToDigOut = new int[4] {-1,-1,-1,-1};
				// Example: bias frames 0 then 1 and monitor frame 2. Frame 0 gets in 3, out 4;
				// frame 1 gets in 4, out 7; monitor frame 2 gets in 7, out 3.
				int currentDigIn = 3;
				int stopFrame2 = -1;// the last newly found frame index. initialized with illegal value!
 
				// generating mapping for bias from frame index to cuio in and outnumber
				System.Collections.ArrayList currentFrameList2 = new System.Collections.ArrayList();
				for (int i = 0; i < bias.Count; i++) 
				{
					int frameIndex2 = bias[i].FrameIndex;
					if (currentFrameList2.Contains(frameIndex2)== false) 
					{
						stopFrame2 = frameIndex2;
						currentFrameList2.Add(frameIndex2);
					}
				}
 
 
				// The first channel seen in each frame configures that frame's lines and turns its
				// source trigger output on; later channels of the same frame only turn theirs off,
				// so one channel per frame drives the output line.
				foreach(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel biasChannel in bias)
				{
					int lDigIn = 0;                // digital line this channel's frame waits on for its trigger
					int lDigOut = 0;              // digital line this channel's frame sends its trigger out on
 
					// if this negative, then we have not already registered these frame index in our mapping table
					if (frameToDigIn[biasChannel.FrameIndex] == -1) 
					{
						// digital input line, in ascending order per frame
						frameToDigIn[biasChannel.FrameIndex] = lDigIn = currentDigIn++;
						// digital output line: 7 for the last frame, otherwise the next frame's input line
						frameToDigOut[biasChannel.FrameIndex] = lDigOut = biasChannel.FrameIndex == stopFrame2 ? 7 : (lDigIn + 1);
    
						//*** SET UP LINES
						// this setup is for line: digitial_pin -> digital_pin           
						// signals to a specific cuio line in
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp waitForTrigger             = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp( lDigIn);
						// line signals to a specific cuio line out
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTout TriggerOut                  = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTout( lDigOut);
						// defines a last signal-delay on line
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutPosAft setTriggerOutDelay        = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutPosAft( lDigOut );
						// defines a lines trigger signal length
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutWidt digExtTrigOutPulseWidth     = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutWidt(lDigOut, 10.0e-6 );
 
						// create each lines channel setup
						Context.Cuios[biasChannel.FrameIndex].Write(waitForTrigger);
						Context.Cuios[biasChannel.FrameIndex].Write(TriggerOut);
						Context.Cuios[biasChannel.FrameIndex].Write(setTriggerOutDelay);
						Context.Cuios[biasChannel.FrameIndex].Write(digExtTrigOutPulseWidth);
 
						// this setup is for line: digitial_pin -> analog_system          
						// defines the signal type on current lines out cuio for attached smu-channel                    
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutSignDio    sourAssertTriggerDIO        = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutSignDio( lDigOut );
						// enables the trigger output of the first channel of this frame
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOn collToutResetOn     = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOn();
						// connect this lines signal to attached smu-channel
						sourAssertTriggerDIO.Channel =  collToutResetOn.Channel = biasChannel;
 
						// create current lines channel setup
						Context.Cuios[biasChannel.FrameIndex].Write( sourAssertTriggerDIO);
						Context.Cuios[biasChannel.FrameIndex].Write( collToutResetOn);
					}
					else 
					{
						// frame already registered, we use old frameToDig_ mapping.
						lDigIn = frameToDigIn[biasChannel.FrameIndex];
						lDigOut = frameToDigOut[biasChannel.FrameIndex];
 
						//for current biasChannel the trigger output stays off:
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff collToutResetOff     = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourToutStatOff();
						collToutResetOff.Channel = biasChannel;
						Context.Cuios[biasChannel.FrameIndex].Write( collToutResetOff);
					}
    
 
					// this setup is for line: digitial_pin -> digitial_pin_and_analog_system      
					// creates the signal select register command for current channel
					Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourDio    bypassCollToutOutSignalOnTrig= new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranSourDio( lDigIn );
					// activating the trigger source register to current channel
					bypassCollToutOutSignalOnTrig.Channel = biasChannel;
					// Every bias channel, first in its frame or not, takes its transition trigger
					// from its frame's input line.
					Context.Cuios[biasChannel.FrameIndex].Write( bypassCollToutOutSignalOnTrig);
						
					// the first frame bypasses the trigger once, all others never
					if (biasChannel.FrameIndex == bias[0].FrameIndex)
					{
						// The test compares frames, so every bias channel in bias[0]'s frame gets
						// TrigTranBypOnce, not just bias[0] itself.
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranBypOnce    bypassInitOnly=new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranBypOnce();
						bypassInitOnly.Channel = biasChannel;
						Context.Cuios[biasChannel.FrameIndex].Write(bypassInitOnly);
					}
					else
					{
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranBypOff    bypassNormal=new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigTranBypOff();
						bypassNormal.Channel = biasChannel;
						Context.Cuios[biasChannel.FrameIndex].Write( bypassNormal);
					}
				}
				// After at least one bias frame, monitor inputs restart at 7, matching the last
				// bias frame's output line. With no bias channels, currentDigIn stays 3 and
				// monitor frames would start at 3.
				if (currentDigIn != 3) currentDigIn = 7;
 
				// generating mapping for monitor from frame index to cuio in and outnumber
 
				for (int i = 0; i < frameToDigIn.Length; i++)
					frameToDigIn[i] =-1;
				// The arrays are cleared so that a frame holding both bias and monitor channels
				// gets a separate monitor mapping instead of reusing its bias lines.
				for (int i = 0; i < frameToDigOut.Length; i++)
					frameToDigOut[i]=-1;
 
				stopFrame2 = -1;
				currentFrameList2 = new System.Collections.ArrayList();
				for (int i = 0; i < monitor.Count; i++) 
				{
					int frameIndex2 = monitor[i].FrameIndex;
					if (currentFrameList2.Contains(frameIndex2)== false) {
						stopFrame2 = frameIndex2;
						currentFrameList2.Add(frameIndex2);
					}
				}
 
				// now we do the monitor specific signal line registration, comments are the same as under bias section
				foreach(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel monitorChannel in monitor)
				{
					int lDigIn = 0;
					int lDigOut = 0;
					// Same first-channel-per-frame rule as the bias loop, but using sense trigger
					// output commands.
					if (frameToDigIn[monitorChannel.FrameIndex] == -1) 
					{
						frameToDigIn[monitorChannel.FrameIndex] = lDigIn=currentDigIn++;
						frameToDigOut[monitorChannel.FrameIndex] = lDigOut = monitorChannel.FrameIndex == stopFrame2 ? 3 : (lDigIn + 1);
    
						//*** SET UP LINES
						// this setup is for line: digitial_pin -> digital_pin           
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp		waitForTrigger			= new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp( lDigIn);
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTout		TriggerOut				= new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTout( lDigOut);
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutPosAft	setTriggerOutDelay	= new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutPosAft     ( lDigOut );
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutWidt		digExtTrigOutPulseWidth = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtToutWidt(lDigOut, 10.0e-6 );
 
						Context.Cuios[monitorChannel.FrameIndex].Write( waitForTrigger);
						Context.Cuios[monitorChannel.FrameIndex].Write( TriggerOut);
						Context.Cuios[monitorChannel.FrameIndex].Write( setTriggerOutDelay);
						Context.Cuios[monitorChannel.FrameIndex].Write( digExtTrigOutPulseWidth);
    
						// this setup is for line: digitial_pin -> analog_system 
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutSignDio sourAssertTriggerDIO = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutSignDio( lDigOut );
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOn collToutResetOn         = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOn();
						sourAssertTriggerDIO.Channel		= collToutResetOn.Channel             = monitorChannel;
    
						Context.Cuios[monitorChannel.FrameIndex].Write(  sourAssertTriggerDIO);
						Context.Cuios[monitorChannel.FrameIndex].Write(  collToutResetOn);
    
					}
					else 
					{
						// frame already registered, we use old frameToDig_ mapping.
						lDigIn		= frameToDigIn[monitorChannel.FrameIndex];
						lDigOut	=	frameToDigOut[monitorChannel.FrameIndex];
						Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff collToutResetOff     = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensToutStatOff();
						collToutResetOff.Channel = monitorChannel;
						Context.Cuios[monitorChannel.FrameIndex].Write( collToutResetOff);
					}
    
					// this setup is for line: digitial_pin -> digitial_pin_and_analog_system 
					Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourDio trigAcqSourDigitial = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.TrigAcqSourDio( lDigIn );
					// Every monitor channel takes its acquisition trigger from its frame's input
					// line.
					trigAcqSourDigitial.Channel = monitorChannel;
					Context.Cuios[monitorChannel.FrameIndex].Write( trigAcqSourDigitial);
				} // end of looping all monitorChannels
 
				{
					// The main trigger is applied only after every frame's lines have been
					// configured.
					applyMainTrigger(bias, monitor);
				}
			}
		}

		/// <summary>
		/// Marks which of up to four frames hold any bias or monitor channel and writes
		/// SourDigExtFuncDio(1) to frame 0. It then writes SourDigExtFuncTinp(2) to used frames and
		/// SourDigExtFuncDinp(2) to unused ones, so every existing frame receives one of the two.
		/// </summary>
		private void applyMainTrigger(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection bias, Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitor) {
			bool[] cuioNeeded = new bool[4];
			for (int i = 0; i < cuioNeeded.Length; i++)
				cuioNeeded[i] = false;
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel monitorChannel in monitor) {
				int cuioIndex = monitorChannel.FrameIndex;
				cuioNeeded[cuioIndex] = true;
			}
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel biasChannel in bias) {
				int cuioIndex = biasChannel.FrameIndex;
				cuioNeeded[cuioIndex] = true;
			}
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncDio mainTrigger = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncDio(1);
			// Always sent to Cuios[0], whether or not frame 0 hosts any channel.
			Context.Cuios[0].Write(mainTrigger);
			{
				// Indexes at or beyond Context.Cuios.Count are skipped, so setups with fewer than
				// four controllers are not indexed past their end.
				for (int i = 0; i < 4; i++)
					if (i < Context.Cuios.Count) 
						if (cuioNeeded[i])
						{
							Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp settingLevel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncTinp( 2);
							Context.Cuios[i].Write(settingLevel);
						}
						else
						{
							Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncDinp settingLevel = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SourDigExtFuncDinp( 2);
							Context.Cuios[i].Write(settingLevel);
						}
			}
		}

		/// <summary>
		/// Returns distinct frame indexes in order of first appearance, not sorted, boxed in an
		/// ArrayList so callers cast each element back to int. For example, channels in frames 2,
		/// 0, 2 give [2, 0].
		/// </summary>
		private System.Collections.ArrayList channelsToFrameList(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection cc) {
			System.Collections.ArrayList frameList = new System.Collections.ArrayList();
			foreach (Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Channel channel in cc ) {
				int frameIndex = channel.FrameIndex;
				if (!frameList.Contains(frameIndex)) {
					frameList.Add(frameIndex);
				}
			}
			return frameList;
		}

		/// <summary>
		/// Entry point for writing the timing to hardware. Returns without writing anything when
		/// either the bias or the monitor channels occupy no frame.
		/// </summary>
		public void ApplyTo(MultiChannelBiasSetup bias, IvListSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc) {
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection biasChannels = bias.CollectChannels();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ChannelCollection monitorChannels = monitor.sequence.GetMonitoredChannels();
			System.Collections.ArrayList biasFrameList = channelsToFrameList(biasChannels); 
			System.Collections.ArrayList monitorFrameList = channelsToFrameList(monitorChannels);

			if (biasFrameList.Count == 0 || monitorFrameList.Count == 0) {
				// No task requested.
				return;
			}

			// The single-frame scheme applies only when both sides use exactly one frame and it is
			// the same frame.
			if (biasFrameList.Count == 1 && monitorFrameList.Count == 1 && (int)biasFrameList[0] == (int)monitorFrameList[0]) {
				// applying single frame setups.
				applyTriggerTimingParameters(bias, monitor, pulse, adc, true);
				applyAutomaticInternalTrigger(biasChannels, monitorChannels);
			}
			else if (pulse.Sequence.Count > 0) {
				// applying multi frame setups.
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				// Timer routing is used whenever a pulse sequence exists and the layout is not
				// single-frame, regardless of frame order.
				applyTimerTrigger(biasChannels, monitorChannels);
			}
			else {
				// applying multi frame setups.
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				// The "min" and "max" values are the first and last entries in order of first
				// appearance; they equal the lowest and highest indexes only when channels are
				// collected in ascending frame order.
				int minBiasFrameIndex = (int)biasFrameList[0];
				int maxBiasFrameIndex = (int)biasFrameList[biasFrameList.Count - 1];
				int minMonitorFrameIndex = (int)monitorFrameList[0];
				int maxMonitorFrameIndex = (int)monitorFrameList[monitorFrameList.Count - 1];
				// Example: bias frames [0, 1] and monitor frames [1, 2] match here with frame 1.
				// Bias frames [1, 2] and monitor frames [0, 1] fall to the next test, which
				// matches with frame 1.
				if (maxBiasFrameIndex == minMonitorFrameIndex) {
					applyOneInternalAcquireTrigger(biasChannels, monitorChannels, maxBiasFrameIndex);
				}
				else if (minBiasFrameIndex == maxMonitorFrameIndex) {
					applyOneInternalTransitionTrigger(biasChannels, monitorChannels, maxMonitorFrameIndex);
				}
				else {
					// With no shared boundary frame, the plain digital-line chain alone links all
					// frames.
					applyDioTrigger(biasChannels, monitorChannels);
				}
			}
		}
	}
}
