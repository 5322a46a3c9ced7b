/*
 * Turns a sweep's hold time and delay time into trigger and timing commands for each bias and
 * monitor channel, and writes each command to the Context.Cuios entry for that channel's frame.
 * ApplyTo reduces the channels to lists of distinct frames and then picks a scheme. Bias and
 * monitor channels that share one frame use the internal automatic trigger. Pulsed sweeps use
 * timer triggers. Other layouts chain frames through digital I/O pins, with an internal trigger
 * where the bias and monitor ends meet in one frame. Every branch first writes delays and periods
 * through applyTriggerTimingParameters, and the DIO and timer schemes also call applyMainTrigger.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using System.Collections;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	#region
	/// <summary>
	/// The only state is the two times in wt. They are checked when set and reach the instrument
	/// only when an ApplyTo overload runs, because SetUp writes nothing.
	/// </summary>
	public class IvSweepTimingSetup : Setup, IIvSweepTimingSetup
	{
		#region Internal Properties
		/// <summary>
		/// Suggested hold times served by HoldTimes; every caller gets this same array instance.
		/// </summary>
		static readonly private IQualifiedDouble[] typicalHoldTimes = new IQualifiedDouble[]{
																								new FullScaleQualifiedDouble(0.0),
																								new FullScaleQualifiedDouble(1.0),
																								new FullScaleQualifiedDouble(2.0),
																								new FullScaleQualifiedDouble(5.0), 
																								new FullScaleQualifiedDouble(10.0),
																								new FullScaleQualifiedDouble(20.0), 
																								new FullScaleQualifiedDouble(50.0)};

		/// <summary>
		/// Suggested delay times served by DelayTimes, shared the same way; all of them lie inside
		/// the range the DelayTime setter accepts.
		/// </summary>
		static readonly private IQualifiedDouble[] typicalDelayTimes = new IQualifiedDouble[]{
																								  new FullScaleQualifiedDouble(0.0),
																								  new FullScaleQualifiedDouble(0.05),
																								  new FullScaleQualifiedDouble(0.1),
																								  new FullScaleQualifiedDouble(0.2),
																								  new FullScaleQualifiedDouble(0.5),
																								  new FullScaleQualifiedDouble(1.0),
																								  new FullScaleQualifiedDouble(2.0)};

		/// <summary>
		/// Hold and delay times read by every trigger-writing method. Because it is a struct,
		/// assignment copies it by value.
		/// </summary>
		private SweepTiming wt;
		#endregion

        #region Constructor

		/// <summary>
		/// Builds a setup with no real context by passing a NullSetupContext to the main
		/// constructor.
		/// </summary>
		public IvSweepTimingSetup() : this( new NullSetupContext() )
		{
		}

		public IvSweepTimingSetup( ISetupContext context ) : base( context )
		{
			// Both times start at zero, the lower end of the accepted range, so ApplyTo writes
			// zero hold and zero delay until the properties are set.
			wt.HoldTime = 0;
			wt.DelayTime = 0;
		}

		protected IvSweepTimingSetup( IvSweepTimingSetup x ) : base( x )
		{
			// Struct assignment copies both times, so later changes to either object leave the
			// other unchanged.
			wt = x.wt;
		}
		#endregion


		#region Interface
		/// <summary>
		/// Each read wraps the stored number in a new FullScaleQualifiedDouble; a write keeps only
		/// the numeric Value.
		/// </summary>
		virtual public IQualifiedDouble HoldTime
		{
			get
			{
				return new FullScaleQualifiedDouble(wt.HoldTime);
			}
			set
			{
				// The check allows 1e-6 of slack at both ends (see InHoldTimeRange), while the
				// exception reports the nominal bounds 0 and 100000.
				if( value != null && !InHoldTimeRange(value.Value) ) {
					throw new SmuSweepHoldTimeOutOfRangeException( 0.0, 100000.0 );
				}
				wt.HoldTime = value.Value;
			}
		}

		public IQualifiedDouble[] HoldTimes
		{
			get
			{
				return typicalHoldTimes;
			}
		}

		/// <summary>
		/// Same read and write rules as HoldTime. When no pulse is used, the stored value becomes
		/// the trigger delay of the first bias channel's frame.
		/// </summary>
		virtual public IQualifiedDouble DelayTime
		{
			get
			{
				return new FullScaleQualifiedDouble(wt.DelayTime);
			}
			set
			{
				// Uses its own checker, which has the same bounds and slack as the hold-time
				// checker.
				if( value != null && !InDelayTimeRange(value.Value) ) {
					throw new SmuSweepDelayTimeOutOfRangeException( 0.0, 100000.0 );
				}
				wt.DelayTime = value.Value;
			}
		}

		public IQualifiedDouble[] DelayTimes
		{
			get
			{
				return typicalDelayTimes;
			}
		}
		#endregion

		#region ICloneable
		/// <summary>
		/// Goes through the protected copy constructor, so the clone carries the same context base
		/// state and its own copy of the timing.
		/// </summary>
		public override object Clone () // IvSweepTimingSetup
		{
			return new IvSweepTimingSetup( this );
		}
		#endregion

		#region Commands
		/// <summary>
		/// Writes nothing; this setup sends commands only through the ApplyTo overloads.
		/// </summary>
		public override void SetUp() //IvSweepTimingSetup
		{
			// nop
		}
		#endregion

		#region private methods
		
		/// <summary>
		/// Returns the largest minimum period reported by any bias or monitor channel, but never
		/// less than 1e-5. For example, channel minima of 5e-6 and 2e-5 give 2e-5, and if every
		/// minimum is below 1e-5 the result is 1e-5.
		/// </summary>
		private double getMinPeriod(MultiChannelBiasSetup bias, MultiChannelMonitorSetup monitor)
		{
			double minPeriod = 10E-06;

			ChannelUnitBiasSetup[] biases = bias.Sequence.ToArray();
			double currentMinPeriod;
			for(int i=0; i < biases.Length; i++)
			{
				currentMinPeriod = biases[i].GetMinPriod(biases[i].ChannelUnit.Channel);
				if( minPeriod < currentMinPeriod) minPeriod = currentMinPeriod;
			}
			// Monitor channels go through the same maximum as bias channels, so a slow monitor
			// also lengthens the period.
			ChannelUnitMonitorSetup[] monitors = monitor.sequence.ToArray();
			for(int i=0; i < monitors.Length; i++)
			{
				currentMinPeriod = monitors[i].GetMinPriod(monitors[i].ChannelUnit.Channel);
				if( minPeriod < currentMinPeriod) minPeriod = currentMinPeriod;
			}
			
			return minPeriod;
		}
		
		// Called from ApplyTo(MultiChannelBiasSetup bias, IvSweepMonitorSetup monitor, SmuIvPulseSetup pulse, AdcSetup adc).
		private void applyTriggerTimingParameters(MultiChannelBiasSetup bias, IvSweepMonitorSetup monitor, SmuIvPulseSetup pulse, AdcSetup adc, bool isSingle)
		{
			// Each bias channel gets the hold time as arm delay, plus a trigger delay, a timer
			// period and an internal trigger source; each monitor channel gets the acquire
			// counterparts. One command object of each kind is reused for all channels, and its
			// Channel (and sometimes Delay) is reassigned before each write.
			double minPeriod = getMinPeriod(bias, monitor);
			
			// ARM settings
			ArmTranDel arm_tran_del = new ArmTranDel();
			arm_tran_del.Delay = wt.HoldTime;
			
			TrigTranDel trig_tran_del = new TrigTranDel();
			// Filled in later, either by the pulse branch below or per channel inside the bias
			// loop.
			trig_tran_del.Delay = 0.0;	// Set later.

			TrigTranTim trig_tran_tim = new TrigTranTim();
			trig_tran_tim.Period = minPeriod;
			
			TrigTranSourAint trig_tran_sour_aint = new TrigTranSourAint();
			
			ArmAcqDel arm_acq_del = new ArmAcqDel();
			arm_acq_del.Delay = wt.HoldTime;

			TrigAcqDel trig_acq_del = new TrigAcqDel();
			trig_acq_del.Delay = 0.0;	// Set later.

			TrigAcqTim trig_acq_tim = new TrigAcqTim();
			trig_acq_tim.Period = minPeriod;
			
			TrigAcqSourAint trig_acq_sour_aint = new TrigAcqSourAint();
			
			// Delays after pulse transition and pulse duration are added to trigger/acquire delay time when pulse is in use.
			double adc_aperture_time;
			// With a pulse, the transition has no delay and acquisition waits for the pulse
			// duration minus the ADC aperture time, so delay plus aperture equals the duration.
			// For example, a duration of 1e-3 and an aperture of 2e-4 give an acquire delay of
			// 8e-4.
			if( pulse.Enabled )
			{
				trig_tran_del.Delay = 0.0;
				adc_aperture_time = adc.HsAdc.EquivalentApertureTime;
                trig_acq_del.Delay = trig_tran_del.Delay + pulse.Pulse.Duration.Value - adc_aperture_time;
                // An aperture longer than the duration would give a negative delay, so it is
                // clamped to zero. Both periods are then replaced by the pulse period even if it
                // is below minPeriod, unlike the multi-channel version, which takes the larger of
                // the two.
                if (trig_acq_del.Delay < 0.0) trig_acq_del.Delay = 0.0;
				
				// Always the same
				trig_acq_tim.Period = trig_tran_tim.Period = pulse.Pulse.Period.Value;
			}
			
			// biases[0] is read without a check; both ApplyTo overloads return early when there
			// are no bias channels, so this index exists whenever this method is reached.
			Intrinsics.ChannelCollection biases = bias.CollectChannels();
			int firstBias=biases[0].FrameIndex; int currentBias;
			foreach( Channel channel in biases )
			{
				currentBias = channel.FrameIndex;
				arm_tran_del.Channel = trig_tran_del.Channel = trig_tran_tim.Channel = trig_tran_sour_aint.Channel = channel;
				Context.Cuios[currentBias].Write(arm_tran_del);
				
				// Suppress to do that if pulse in use
				if(!pulse.Enabled)
				{
					// Without a pulse, only channels in the first bias channel's frame get the
					// sweep delay, and all others get 0. For example, bias frames 1, 1, 2 give
					// DelayTime to both frame-1 channels and 0 to the frame-2 channel.
					trig_tran_del.Delay = (channel.FrameIndex == firstBias)? wt.DelayTime : 0.0;
				}
				Context.Cuios[currentBias].Write(trig_tran_del);
				
				Context.Cuios[currentBias].Write(trig_tran_tim);
				Context.Cuios[currentBias].Write(trig_tran_sour_aint);
				

			}

			Intrinsics.ChannelCollection monitors = monitor.sequence.GetMonitoredChannels();
			int currentMonitor;
			foreach( Channel channel in monitors )
			{
				currentMonitor = channel.FrameIndex;
				arm_acq_del.Channel = trig_acq_del.Channel = trig_acq_tim.Channel = trig_acq_sour_aint.Channel = channel;
				Context.Cuios[currentMonitor].Write(arm_acq_del);

				// Suppress to do that if pulse in use
				if(!pulse.Enabled)
				{
					// With isSingle, monitors share the bias frame and so receive DelayTime.
					// Otherwise the monitor delay stays at its initial zero, or at the
					// pulse-derived value.
					if(isSingle)
					{
						// Compares against the bias frame, not a monitor frame.
						trig_acq_del.Delay = (channel.FrameIndex == firstBias)? wt.DelayTime : 0.0;
					}
				}
				Context.Cuios[currentMonitor].Write(trig_acq_del);
				Context.Cuios[currentMonitor].Write(trig_acq_tim);
				Context.Cuios[currentMonitor].Write(trig_acq_sour_aint);
			}
		} // applyTriggerTimingParameters (Single SMU)
		

		// Called from ApplyTo(MultiChannelBiasSetup bias, MultiChannelIvSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc).
		private void applyTriggerTimingParameters(MultiChannelBiasSetup bias, MultiChannelIvSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc, bool isSingle)
		{
			// Same writes as the single-SMU version, but a pulse counts as in use when the pulse
			// sequence is nonempty, and its first entry supplies the delay and duration.
			double minPeriod = getMinPeriod(bias, monitor);
			
			// ARM settings
			ArmTranDel arm_tran_del = new ArmTranDel();
			arm_tran_del.Delay = wt.HoldTime;
			
			TrigTranDel trig_tran_del = new TrigTranDel();
			trig_tran_del.Delay = 0.0;	// Set later.

			TrigTranTim trig_tran_tim = new TrigTranTim();
			trig_tran_tim.Period = minPeriod;
			
			TrigTranSourAint trig_tran_sour_aint = new TrigTranSourAint();
			
			ArmAcqDel arm_acq_del = new ArmAcqDel();
			arm_acq_del.Delay = wt.HoldTime;

			TrigAcqDel trig_acq_del = new TrigAcqDel();
			trig_acq_del.Delay = 0.0;	// Set later.

			TrigAcqTim trig_acq_tim = new TrigAcqTim();
			trig_acq_tim.Period = minPeriod;
			
			TrigAcqSourAint trig_acq_sour_aint = new TrigAcqSourAint();
			
			
			// Delays after pulse transition and pulse duration are added to trigger/acquire delay time when pulse is in use.
			SmuPulseChannelSetup basePulse;
			// The transition delay becomes the first pulse's own delay time. A zero
			// MeasurementDelayTime means the acquire delay is derived as pulse delay plus duration
			// minus ADC aperture, for example 1e-4 + 1e-3 - 2e-4 = 9e-4, with no clamp at zero.
			if( pulse.Sequence.Count > 0 )
			{
				basePulse = pulse.Sequence[0].Pulse;
				
				trig_tran_del.Delay = basePulse.DelayTime.Value;
				
				if( pulse.MeasurementDelayTime.Value == 0.0)
				{
					trig_acq_del.Delay =trig_tran_del.Delay;
					trig_acq_del.Delay += basePulse.Duration.Value;
					trig_acq_del.Delay -= adc.HsAdc.EquivalentApertureTime;
				}
				else
				{
					// A nonzero measurement delay is used as given. After either branch, both
					// periods become the larger of minPeriod and the pulse period; for example,
					// 2e-5 against 1e-5 gives 2e-5.
					trig_acq_del.Delay = pulse.MeasurementDelayTime.Value;
				}
				
				// Avoid a pulse period shorter than the conversion time
				trig_acq_tim.Period = trig_tran_tim.Period = Math.Max(minPeriod, pulse.Period.Value);
			}

			Intrinsics.ChannelCollection biases = bias.CollectChannels();
			int firstBias=biases[0].FrameIndex; int currentBias;
			foreach( Channel channel in biases )
			{
				currentBias = channel.FrameIndex;
				arm_tran_del.Channel = trig_tran_del.Channel = trig_tran_tim.Channel = trig_tran_sour_aint.Channel = channel;
				Context.Cuios[currentBias].Write(arm_tran_del);


				// Suppress to do that if pulse in use
				if(pulse.Sequence.Count == 0)
				{
					// The first-bias-frame delay rule applies only when the pulse sequence is
					// empty, so a pulse's delay is kept unchanged on every bias channel.
					trig_tran_del.Delay = (channel.FrameIndex == firstBias)? wt.DelayTime : 0.0;
				}
				Context.Cuios[currentBias].Write(trig_tran_del);

				Context.Cuios[currentBias].Write(trig_tran_tim);
				Context.Cuios[currentBias].Write(trig_tran_sour_aint);
			}

			Intrinsics.ChannelCollection monitors = monitor.sequence.GetMonitoredChannels();
			int currentMonitor;
			foreach( Channel channel in monitors )
			{
				currentMonitor = channel.FrameIndex;
				arm_acq_del.Channel = trig_acq_del.Channel = trig_acq_tim.Channel = trig_acq_sour_aint.Channel = channel;
				Context.Cuios[currentMonitor].Write(arm_acq_del);

				// Suppress to do that if pulse in use
				if(pulse.Sequence.Count == 0)
				{
					if(isSingle)
					{
						// As in the single-SMU version, monitors get DelayTime only when isSingle
						// is set and they sit in the first bias frame.
						trig_acq_del.Delay = (channel.FrameIndex == firstBias)? wt.DelayTime : 0.0;
					}
				}
				Context.Cuios[currentMonitor].Write(trig_acq_del);
				Context.Cuios[currentMonitor].Write(trig_acq_tim);
				Context.Cuios[currentMonitor].Write(trig_acq_sour_aint);
			}
			
			
		} // applyTriggerTimingParameters (Multi SMU)
		
		/// <summary>
		/// Each bias and monitor channel arms and triggers from its internal automatic source and
		/// has its trigger output switched off; no DIO pins are configured.
		/// </summary>
		private void applyAutomaticInternalTrigger(ChannelCollection bias, ChannelCollection monitor)
		{
			{
				// Bias
				ArmTranSourAint arm_tran_sour_aint = new ArmTranSourAint();
				TrigTranSourAint trig_tran_sour_aint = new TrigTranSourAint();
				SourToutStatOff sour_tout_stat_off = new SourToutStatOff();

				foreach( Channel channel in bias )
				{
					int frameIndex = channel.FrameIndex;

					arm_tran_sour_aint.Channel = trig_tran_sour_aint.Channel = sour_tout_stat_off.Channel = channel;
					Context.Cuios[frameIndex].Write(arm_tran_sour_aint);
					Context.Cuios[frameIndex].Write(trig_tran_sour_aint);
					Context.Cuios[frameIndex].Write(sour_tout_stat_off);
				}
			}
                
			{
				// Monitor
				ArmAcqSourAint arm_acq_sour_aint = new ArmAcqSourAint();
				TrigAcqSourAint trig_acq_sour_aint = new TrigAcqSourAint();
				SensToutStatOff sens_tout_stat_off = new SensToutStatOff();

				foreach( Channel channel in monitor)
				{
					int frameIndex = channel.FrameIndex;

					arm_acq_sour_aint.Channel = trig_acq_sour_aint.Channel = sens_tout_stat_off.Channel = channel;
					Context.Cuios[frameIndex].Write(arm_acq_sour_aint);
					Context.Cuios[frameIndex].Write(trig_acq_sour_aint);
					Context.Cuios[frameIndex].Write(sens_tout_stat_off);
				}
			}
		}

		/// <summary>
		/// Timer scheme: each channel arms from DIO2 after the hold-time arm delay, triggers from
		/// its timer, and has trigger output off. The timer periods come from
		/// applyTriggerTimingParameters, which ApplyTo calls first. Monitors are written before
		/// bias channels, and applyMainTrigger then sets the sync pin on every frame.
		/// </summary>
		private void applyTimerTrigger(ChannelCollection bias, ChannelCollection monitor)
		{	
			{
				// Monitor
				ArmAcqSourDio2 arm_acq_sour_dio2 = new ArmAcqSourDio2();
				ArmAcqDel arm_acq_del = new ArmAcqDel();
				arm_acq_del.Delay = wt.HoldTime;
				TrigAcqSourTimer trig_acq_sour_timer = new TrigAcqSourTimer();
				SensToutStatOff sens_tout_stat_off = new SensToutStatOff();

				foreach( Channel channel in monitor)
				{
					int frameIndex = channel.FrameIndex;

					arm_acq_sour_dio2.Channel = arm_acq_del.Channel = trig_acq_sour_timer.Channel = sens_tout_stat_off.Channel = channel;
					Context.Cuios[frameIndex].Write(arm_acq_sour_dio2);
					Context.Cuios[frameIndex].Write(arm_acq_del);
					Context.Cuios[frameIndex].Write(trig_acq_sour_timer);
					Context.Cuios[frameIndex].Write(sens_tout_stat_off);
				}
			}

			{
				// Bias
				ArmTranSourDio2 arm_tran_sour_dio2 = new ArmTranSourDio2();
				ArmTranDel arm_tran_del = new ArmTranDel();
				arm_tran_del.Delay = wt.HoldTime;
				TrigTranSourTimer trig_tran_sour_timer = new TrigTranSourTimer();
				SourToutStatOff sour_tout_stat_off = new SourToutStatOff();

				foreach( Channel channel in bias )
				{
					int frameIndex = channel.FrameIndex;
					arm_tran_sour_dio2.Channel = arm_tran_del.Channel = trig_tran_sour_timer.Channel = sour_tout_stat_off.Channel = channel;

					Context.Cuios[frameIndex].Write(arm_tran_sour_dio2);
					Context.Cuios[frameIndex].Write(arm_tran_del);
					Context.Cuios[frameIndex].Write(trig_tran_sour_timer);
					Context.Cuios[frameIndex].Write(sour_tout_stat_off);
				}
				
				applyMainTrigger(bias, monitor);	
			}
		}
		
		 //Called from ApplyTo(MultiChannelBiasSetup bias, MultiChannelIvSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc). 
		private void applyOneInternalAcquireTrigger(ChannelCollection bias, ChannelCollection monitor, int lastTranFrame)
		{
			// The full DIO chain is written first; the internal-signal commands below follow it
			// for the shared frame.
			applyDioTrigger(bias, monitor);

			// sendOne lets only the first bias channel found in that frame emit internal signal 1,
			// even when several bias channels share the frame.
			bool sendOne = false;
			foreach(Channel channel in bias )
			{
				if( channel.FrameIndex == lastTranFrame && sendOne == false)
				{
					SourToutSignInt sour_tout_sign_int =  new SourToutSignInt(1);
					sour_tout_sign_int.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(sour_tout_sign_int);

					sendOne = true;
				}
			}

			// Every monitor channel in the shared frame takes its acquire trigger from internal
			// signal 1.
			foreach( Channel channel in monitor )
			{
				if( channel.FrameIndex == lastTranFrame )
				{
					// Specifying a TINPut event.
					TrigAcqSourInt trig_acq_sour_int = new TrigAcqSourInt(1);
					
					trig_acq_sour_int.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(trig_acq_sour_int);
				}
			}
		}

		/// Called from ApplyTo(MultiChannelBiasSetup bias, MultiChannelIvSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc). 
		private void applyOneInternalTransitionTrigger(ChannelCollection bias, ChannelCollection monitor, int lastAcqFrame)
		{
			// Mirrors the acquire version with signal 2 in the opposite direction. ApplyTo passes
			// monitorLastFrame, which equals the first bias frame in that branch.
			applyDioTrigger(bias, monitor);

			foreach( Channel channel in bias )
			{
				// Every bias channel in the frame takes its transition trigger from internal
				// signal 2.
				if( channel.FrameIndex == lastAcqFrame )
				{
					// Specifying a TINPut event.
					TrigTranSourInt trig_tran_sour_int = new TrigTranSourInt(2);

					trig_tran_sour_int.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(trig_tran_sour_int);
				}
			}

			// Only the first monitor channel in the frame emits signal 2.
			bool sendOne = false;
			foreach(Channel channel in monitor )
			{
				if( channel.FrameIndex == lastAcqFrame && sendOne == false)
				{
					// Specifying a TINPut event
					SensToutSignInt sens_tout_sign_int = new SensToutSignInt(2);
					sens_tout_sign_int.Channel = channel;
					Context.Cuios[channel.FrameIndex].Write(sens_tout_sign_int);

					sendOne = true;
				}
			}


		}
	
		// Called from applyOneInternalTransitionTrigger, applyOneInternalAcquireTrigger and ApplyTo.
		// Callers cannot be the same time.
		// DIO trigger ON
		private void applyDioTrigger(ChannelCollection bias, ChannelCollection monitor)
		{
			{
				// Monitor
				ArmAcqSourDio2 arm_acq_sour_dio2 = new ArmAcqSourDio2();
				// Monitor channels arm from DIO2 with the hold time as arm delay; here the delay
				// is written before the source, while bias channels get the source first.
				ArmAcqDel arm_acq_del = new ArmAcqDel();
				arm_acq_del.Delay = wt.HoldTime;

				foreach( Channel channel in monitor)
				{
					int frameIndex = channel.FrameIndex;

					arm_acq_sour_dio2.Channel = arm_acq_del.Channel = channel;
					Context.Cuios[frameIndex].Write(arm_acq_del);
					Context.Cuios[frameIndex].Write(arm_acq_sour_dio2);
				}
			}

			{
				// Bias
				ArmTranSourDio2 arm_tran_sour_dio2 = new ArmTranSourDio2();
				ArmTranDel arm_tran_del = new ArmTranDel();
				arm_tran_del.Delay = wt.HoldTime;

				foreach( Channel channel in bias )
				{
					int frameIndex = channel.FrameIndex;
					arm_tran_sour_dio2.Channel = arm_tran_del.Channel = channel;

					Context.Cuios[frameIndex].Write(arm_tran_sour_dio2);
					Context.Cuios[frameIndex].Write(arm_tran_del);
				}
			}
			{
				// pins and functions are indexed by frame index, so frame indexes must be 0 to 3;
				// -1 marks a frame with no pin yet.
				int[] pins = new int[]{-1, -1, -1, -1 };
				{
					int[] functions = new int[]{-1, -1, -1, -1 };
					{
						// Bias pin numbering starts at 3, and each newly met frame takes the next
						// number.
						int pinsCount = 3;  // Pin 0 is using as command/response handshake. last output
						{
							for(int i=0; i<pins.Length; i++)
							{
								pins[i] = -1;
							}

							for(int i=0; i<functions.Length; i++)
							{
								functions[i] = -1;
							}

							// Ends as the last distinct frame in order of first appearance; for
							// example, bias frames 1, 0, 1 give 0.
							int biasLastFrame = -1; // auto 
							{
								// Bias
								{
									ArrayList frameArray = new ArrayList(); // contains frame
									Channel channel;
									{
										for(int i=0; i<bias.Count; i++)
										{
											int fi = bias[i].FrameIndex;
											if(! frameArray.Contains(fi))
											{
												biasLastFrame = fi;
												frameArray.Add(fi);
											}
										}
										{
											// Bias
											{
												for(int i=0; i<bias.Count; i++)
												{
													channel = bias[i];
													int pin=0; int function=0;

													// The first channel met in each frame claims the
													// next pin as that frame's input and drives pin+1,
													// which is the pin the next distinct frame will
													// claim. The last bias frame drives 7 instead. For
													// example, with bias frames 0, 1 and monitor frames
													// 2, 3: frame 0 listens on 3 and drives 4, frame 1
													// listens on 4 and drives 7, frame 2 listens on 7
													// and drives 8, and frame 3 listens on 8 and drives
													// 3, closing the ring.
													if(pins[channel.FrameIndex] == -1) // use new pin
													{
														// Allocate 
														pin = pins[channel.FrameIndex] = pinsCount ++;

														// Function
														function = functions[channel.FrameIndex] = (channel.FrameIndex == biasLastFrame)? 7 : pin + 1; // (TINPut)

														// Configure
														SourDigExtFuncTinp source_dig_ext_func_tinp = new SourDigExtFuncTinp(pin);
														// The frame's digital setup is written once per
														// frame: the pin as trigger input, then the output
														// line with its position setting and a width of
														// 10e-6. After that, this channel alone is set to
														// emit its trigger on that line and its output is
														// switched on.
														SourDigExtFuncTout source_dig_ext_func_tout = new SourDigExtFuncTout(function);
														SourDigExtToutPosAft sour_dig_ext_tout_pos_aft = new SourDigExtToutPosAft(function);
														SourDigExtToutWidt source_dig_ext_tout_widt = new SourDigExtToutWidt(function, /* 10 */ 10e-6);

														Context.Cuios[channel.FrameIndex].Write(source_dig_ext_func_tinp);
														Context.Cuios[channel.FrameIndex].Write(source_dig_ext_func_tout);
														Context.Cuios[channel.FrameIndex].Write(sour_dig_ext_tout_pos_aft);
														Context.Cuios[channel.FrameIndex].Write(source_dig_ext_tout_widt);

														SourToutSignDio sour_tout_sign_dio = new SourToutSignDio(function);
														SourToutStatOn sour_tout_stat_on = new SourToutStatOn();
														sour_tout_sign_dio.Channel = sour_tout_stat_on.Channel = channel;

														Context.Cuios[channel.FrameIndex].Write(sour_tout_sign_dio);
														Context.Cuios[channel.FrameIndex].Write(sour_tout_stat_on);
													}
													else // This SMU share a pin
													{
														// Later channels in an already configured frame
														// reuse its pin and function but have trigger output
														// switched off, so each frame has one emitting
														// channel.
														pin = pins[channel.FrameIndex];
														function = functions[channel.FrameIndex];

														SourToutStatOff sour_tout_stat_off = new SourToutStatOff();
														sour_tout_stat_off.Channel = channel;
														Context.Cuios[channel.FrameIndex].Write(sour_tout_stat_off);
													}

													// Bind trigger and out function on channel with triger
													TrigTranSourDio trig_tran_sour_dio = new TrigTranSourDio(pin);
													// Every bias channel, whether first in its frame or
													// not, takes its transition trigger from the frame's
													// input pin.
													trig_tran_sour_dio.Channel = channel;
													Context.Cuios[channel.FrameIndex].Write(trig_tran_sour_dio);

													// Channels in the first bias channel's frame get
													// TrigTranBypOnce and all others get TrigTranBypOff,
													// so this frame is the only one in the ring treated
													// differently.
													if(channel.FrameIndex == bias[0].FrameIndex)
													{
														TrigTranBypOnce trig_tran_byp_once = new TrigTranBypOnce();
														trig_tran_byp_once.Channel = channel;
														Context.Cuios[channel.FrameIndex].Write(trig_tran_byp_once);
													}
													else
													{
														TrigTranBypOff trig_tran_byp_off = new TrigTranBypOff();
														trig_tran_byp_off.Channel = channel;
														Context.Cuios[channel.FrameIndex].Write(trig_tran_byp_off);
													}

												} // end foreach

												// Once any bias pin has been allocated the count is
												// past 3, so monitor numbering restarts at 7, the
												// pin the last bias frame drives.
												if(pinsCount != 3) // Not first time.
												{
													pinsCount = 7; // for monitor
												}
											}

											// Monitor
											for(int i=0; i<pins.Length; i++)
											{
												// The tables are cleared so that monitor frames
												// claim fresh pins, even in a frame that also
												// carries bias channels.
												pins[i] = -1;
											}

											for(int i=0; i<functions.Length; i++)
											{
												functions[i] = -1;
											}
											// The last distinct monitor frame will drive 3, the
											// first pin handed out on the bias side.
											int monitorLastFrame = -1; // Auto
											ArrayList framesArray = new ArrayList();
											{
												for(int i=0; i<monitor.Count; i++)
												{
													int fi = monitor[i].FrameIndex;
													if(! framesArray.Contains(fi))
													{
														monitorLastFrame = fi;
														framesArray.Add(fi);
													}
												}
												{
													for(int i=0; i<monitor.Count; i++)
													{
														channel = monitor[i];
														int pin=0; int function=0;

														// Follows the same per-frame rule as the bias side,
														// using sense trigger-output commands: pins count up
														// from 7 and each frame drives pin+1, except the
														// last monitor frame, which drives 3.
														if(pins[channel.FrameIndex] == -1) // use new pin 
														{
															// Allocate 
															pin = pins[channel.FrameIndex] = pinsCount ++;

															// Function
															function = functions[channel.FrameIndex] = (channel.FrameIndex == monitorLastFrame)? 3 : pin + 1; // (TINPut)

															// Configure
															SourDigExtFuncTinp source_dig_ext_func_tinp = new SourDigExtFuncTinp(pin);
															SourDigExtFuncTout source_dig_ext_func_tout = new SourDigExtFuncTout(function);
															SourDigExtToutPosAft sour_dig_ext_tout_pos_aft = new SourDigExtToutPosAft(function);
															SourDigExtToutWidt source_dig_ext_tout_widt = new SourDigExtToutWidt(function, /* 10 */ 10e-6);

															Context.Cuios[channel.FrameIndex].Write(source_dig_ext_func_tinp);
															Context.Cuios[channel.FrameIndex].Write(source_dig_ext_func_tout);
															Context.Cuios[channel.FrameIndex].Write(sour_dig_ext_tout_pos_aft);
															Context.Cuios[channel.FrameIndex].Write(source_dig_ext_tout_widt);

															SensToutSignDio sens_tout_sign_dio = new SensToutSignDio(function);
															SensToutStatOn sens_tout_stat_on = new SensToutStatOn();
															sens_tout_sign_dio.Channel = sens_tout_stat_on.Channel = channel;

															Context.Cuios[channel.FrameIndex].Write(sens_tout_sign_dio);
															Context.Cuios[channel.FrameIndex].Write(sens_tout_stat_on);
														}
														else // This SMU share a pin
														{
															pin = pins[channel.FrameIndex];
															function = functions[channel.FrameIndex];

															SensToutStatOff sens_tout_stat_off = new SensToutStatOff();
															sens_tout_stat_off.Channel = channel;
															Context.Cuios[channel.FrameIndex].Write(sens_tout_stat_off);
														}

														// Bind trigger and out function on channel with triger
														TrigAcqSourDio  trig_acq_sour_dio = new TrigAcqSourDio(pin);
														// Every monitor channel takes its acquire trigger
														// from its frame's pin; the monitor side writes no
														// bypass commands.
														trig_acq_sour_dio.Channel = channel;
														Context.Cuios[channel.FrameIndex].Write(trig_acq_sour_dio);

													} // end foreach

												}
											}
										}

										// Finishes by setting up the main frame's function and the
										// sync pin on every frame.
										applyMainTrigger(bias, monitor);	
									}
								}
							}
						}
					}
				}
			}
		} //applyDioTrigger(ChannelCollection bias, ChannelCollection monitor)

		

		// Called from applyTimerTrigger and applyDioTrigger.
		// This is necessary when DioTrigger is used.
		private void applyMainTrigger(ChannelCollection bias, ChannelCollection monitor)
		{
			// Marks which of the four frame slots carry any bias or monitor channel; frame indexes
			// must be 0 to 3.
			bool[] frames = new bool[] { false, false, false, false };
			int i;
			for(i=0; i < frames.Length; i++){
				frames[i]=false;
			}

			foreach( Channel channel in monitor )
			{
				i = channel.FrameIndex;
				frames[i] = true;
			}

			foreach( Channel channel in bias )
			{
				i = channel.FrameIndex;
				frames[i] = true;
			}


			// Configure Main Cage
			SourDigExtFuncDio source_dig_ext_func_dio = new SourDigExtFuncDio(1); // 1 = EOM
			// Written only to the first Cuios entry, whichever frames are in use.
			Context.Cuios[0].Write(source_dig_ext_func_dio);

			// Each existing frame gets pin 2 set as a trigger input if it carries channels, or as
			// a plain digital input otherwise; slots at or beyond Context.Cuios.Count are skipped.
			for( i = 0; i < 4; i++ )
			{
				// Skip frames that do not exist (some configurations have fewer than four frames).
				if(i < Context.Cuios.Count)
				{
					if( frames[i] )
					{
						SourDigExtFuncTinp source_dig_ext_func_tinp = new SourDigExtFuncTinp(2);
						Context.Cuios[i].Write(source_dig_ext_func_tinp);
					}
					else
					{
						SourDigExtFuncDinp source_dig_ext_func_dinp = new SourDigExtFuncDinp(2/*Sync Pin*/);
						Context.Cuios[i].Write(source_dig_ext_func_dinp);
					}
				}

			}
		} // applyMainTrigger(ChannelCollection bias, ChannelCollection monitor)
		#endregion
		#region ISetup
		//
		// Apply to
		//  controller ... Generate commands containing setup information and
		//                 call 'Write' method in 'CUIO' object.
		//
		public void ApplyTo( MultiChannelBiasSetup bias, IvSweepMonitorSetup monitor, SmuIvPulseSetup pulse, AdcSetup adc ) //IvSweepTimingSetup
		{
			Intrinsics.ChannelCollection collection = bias.CollectChannels();
			Intrinsics.ChannelCollection monitorChCollection = monitor.sequence.GetMonitoredChannels();

			System.Collections.ArrayList framList = channelsToFrameList(collection);
			System.Collections.ArrayList monitorFrameList = channelsToFrameList(monitorChCollection);

			// With no bias or no monitor channels, nothing is written at all.
			if(framList.Count == 0 || monitorFrameList.Count == 0)
			{
				// No SMU connected
				return;
			}

			// One shared frame for all channels needs no cross-frame wiring, so the internal
			// automatic trigger is used with isSingle set.
			if(framList.Count == 1 && monitorFrameList.Count == 1 && (int)framList[0] == (int)monitorFrameList[0])
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, true);
				applyAutomaticInternalTrigger(collection, monitorChCollection);
				return;
			}

			// A pulsed sweep across frames uses the timer scheme, whichever frames are involved.
			if(pulse.Enabled)
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				applyTimerTrigger(collection, monitorChCollection);
				return;
			}
			else
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				// The frame lists keep first-appearance order, so first and last mean the first
				// and last distinct frames met.
				int biasFirstFrame = (int)framList[0];
				int biasLastFrame = (int)framList[framList.Count-1];
				int monitorFirstFrame = (int)monitorFrameList[0];
				int monitorLastFrame = (int)monitorFrameList[monitorFrameList.Count-1];

				// For example, bias frames 0, 1 and monitor frames 1, 2 meet in frame 1, so bias
				// drives acquisition there through internal signal 1.
				if(biasLastFrame == monitorFirstFrame)
				{
					applyOneInternalAcquireTrigger(collection, monitorChCollection, biasLastFrame);
					return;
				}
				// For example, bias frames 2, 3 and monitor frames 0, 2 meet in frame 2, so a
				// monitor there drives the transition through internal signal 2.
				if(biasFirstFrame == monitorLastFrame)
				{
					applyOneInternalTransitionTrigger(collection, monitorChCollection, monitorLastFrame);
					return;
				}
				// With no shared end frame, only the DIO pin ring links the frames.
				applyDioTrigger(collection, monitorChCollection);
			}
		}

		public void ApplyTo( MultiChannelBiasSetup bias, MultiChannelIvSweepMonitorSetup monitor, MultiChannelIvPulseSetup pulse, AdcSetup adc ) //IvSweepTimingSetup
		{
			// Makes the same decisions as the other overload, except that a pulse counts as in use
			// when the pulse sequence is nonempty.
			Intrinsics.ChannelCollection collection = bias.CollectChannels();
			Intrinsics.ChannelCollection monitorChCollection = monitor.sequence.GetMonitoredChannels();

			System.Collections.ArrayList framList = channelsToFrameList(collection);
			System.Collections.ArrayList monitorFrameList = channelsToFrameList(monitorChCollection);

			if(framList.Count == 0 || monitorFrameList.Count == 0)
			{
				// No SMU connected
				return;
			}

			if(framList.Count == 1 && monitorFrameList.Count == 1 && (int)framList[0] == (int)monitorFrameList[0])
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, true);
				applyAutomaticInternalTrigger(collection, monitorChCollection);
				return;
			}

			if(pulse.Sequence.Count > 0)
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				applyTimerTrigger(collection, monitorChCollection);
				return;
			}
			else
			{
				applyTriggerTimingParameters(bias, monitor, pulse, adc, false);
				int biasFirstFrame = (int)framList[0];
				int biasLastFrame = (int)framList[framList.Count-1];
				int monitorFirstFrame = (int)monitorFrameList[0];
				int monitorLastFrame = (int)monitorFrameList[monitorFrameList.Count-1];

				if(biasLastFrame == monitorFirstFrame)
				{
					applyOneInternalAcquireTrigger(collection, monitorChCollection, biasLastFrame);
					return;
				}
				if(biasFirstFrame == monitorLastFrame)
				{
					applyOneInternalTransitionTrigger(collection, monitorChCollection, monitorLastFrame);
					return;
				}
				applyDioTrigger(collection, monitorChCollection);
			}
		}

		// Create a list of the distinct frame indexes used by the channels, in order of appearance.
		private System.Collections.ArrayList channelsToFrameList(Intrinsics.ChannelCollection cc)
		{
			// ArrayList boxes each int; Contains compares with Equals, so equal frame numbers
			// match even as separate boxes, and callers cast the entries back with (int).
			System.Collections.ArrayList currentFramesList = new System.Collections.ArrayList();
			int fIndex;
			foreach( Channel channel in cc )
			{
				fIndex = channel.FrameIndex;
				if( ! currentFramesList.Contains(fIndex) )
				{
					currentFramesList.Add(fIndex);
				}
			}
			return currentFramesList;
		}
		#endregion

		#region Value Checkers
		/// <summary>
		/// Accepts values strictly between -1e-6 and 100000 + 1e-6, so small rounding past either
		/// bound passes: -5e-7 is accepted and -2e-6 is rejected.
		/// </summary>
		private static bool InHoldTimeRange( double value )
		{
			double epsilon = 1e-6;
			double min = 0.0; double max = 1e5;
			return( (min - epsilon) < value && value < (max + epsilon) );
		}

		/// <summary>
		/// Same bounds and slack as InHoldTimeRange.
		/// </summary>
		private static bool InDelayTimeRange( double value )
		{
			double epsilon = 1e-6;
			double min = 0.0; double max = 1e5;
			return( (min - epsilon) < value && value < (max + epsilon) );
		}
		#endregion
		
		#region Internal Type
		struct SweepTiming
		{
			public double HoldTime;
			public double DelayTime;
		}
		#endregion
	}
	#endregion


}
