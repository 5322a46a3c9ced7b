using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives

{
	/// <summary>
	///  @~english This class provides the basic functions for controlling a port that is FVSMU or MUXed HPSMU.
	///  @~japanese このクラスは、FVSMU または MUXed HPSMU ポートを制御するための基本機能を提供します。
	///  @~
	/// @ingroup CompositionAggregateConcreteSubclassesA7350EBCB490FC5396572CB8F58954B8
	/// </summary>
	public class ChannelUnitPort
	{
		/// <summary>
		/// Voltage level in volts; it is not read anywhere in this class.
		/// </summary>
		protected const double HIGH_VOLTAGE = 42.0;

		protected Channel channel;
		protected bool isHighVoltage;

		public ChannelUnitPort()
			: this(Channel.Null)
		{
			// Every constructor starts in the low-voltage state.
			isHighVoltage = false;
		}
		public ChannelUnitPort(ChannelUnit unit)
			: this(Verify.NotNull(unit).Channel)
		{
			isHighVoltage = false;
		}
		public ChannelUnitPort(Channel channel)
		{
			this.channel = channel;
			isHighVoltage = false;
		}

		/// <summary>
		///  @~english ChannelUnit port which this class controlled is returned. This property is read only.
		///  @~japanese このクラスが制御するポート値を読み取ります。このプロパティは読み取り専用です。
		///  @~
		/// </summary>
		public Channel Channel
		{
			get { return channel; }
		}

		/// <summary>
		///  @~english High-voltage state of port is returned. This property is read only.
		///  @~japanese　ポートの高電圧状態を読み取ります。このプロパティは読み取り専用です。 
		///  @~
		/// </summary>
		public bool IsHighVoltage
		{
			get { return isHighVoltage; }
		}

		//---------
		// Idle
		//---------
		/// <summary>
		/// @~english
		/// Make port idle.
		/// @~japanese
		/// ポートのアイドル状態を制御します。
		/// @~
		/// </summary>
		public void Idle(IControlUnitIO cuio)
		{
			// Every public operation checks the control unit for null and then calls a virtual
			// hook, so subclasses never get a null cuio.
			Throw.ForNull(cuio);

			IdleChannel(cuio);
		}

		//--------
		// Activate
		//--------
		/// <summary>
		/// @~english
		/// Activates.
		/// @~japanese
		/// 有効状態を制御します。
		/// @~
		/// </summary>
		public void Activate(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			ActivateChannel(cuio);
		}

		//--------------
		// Inactivate
		//--------------
		/// <summary>
		/// @~english
		/// Make port inactive.
		/// @~japanese
		/// ポートのインアクティブ状態を制御します。
		/// @~
		/// </summary>
		public void Inactivate(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			InactivateChannel(cuio);
		}

		//------------
		// Damp
		//------------
		/// <summary>
		/// @~english
		/// Damp port.
		/// @~japanese
		/// ポートのダンプ状態を制御します。
		/// @~
		/// </summary>
		public void Damp(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			DampChannel(cuio);
		}

		//------------
		// Stabilize
		//------------
		/// <summary>
		/// @~english
		/// Temporarily stop the measurement and control of channels.
		/// @~japanese
		/// 指定したチャネルの動作を一時停止します。
		/// @~
		/// </summary>
		public void Stabilize(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			StabilizeChannel(cuio);
		}

		//------------
		// Resume
		//------------
		/// <summary>
		/// @~english
		/// Restart the measurement and control of temporarily paused channels.
		/// @~japanese
		/// 一時停止していたチャネルを再開します。
		/// @~
		/// </summary>
		public void Resume(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);
			ResumeChannel(cuio);
		}

		//----------------------
		// initializeTriggerSystem
		//----------------------
		private void initializeTriggerSystem(IControlUnitIO cuio)
		{
			// Arm acquire source
			ArmAcqSourAint armAcqSourAint = new ArmAcqSourAint();
			armAcqSourAint.Channel = channel;
			// Arm transfer source
			ArmTranSourAint armTranSourAint = new ArmTranSourAint();
			armTranSourAint.Channel = channel;
			// Trigger acquire source
			TrigAcqSourAint trigAcqSourAint = new TrigAcqSourAint();
			trigAcqSourAint.Channel = channel;
			// Trigger acquire count
			TrigAcqCoun trigAcqCoun = new TrigAcqCoun();
			trigAcqCoun.Channel = channel;
			// Trigger transfer
			TrigTranSourAint trigTranSourAint = new TrigTranSourAint();
			trigTranSourAint.Channel = channel;
			// Trigger transfer count
			TrigTranCoun trigTandCoun = new TrigTranCoun();
			trigTandCoun.Channel = channel;
			// Source time out behavior after measurement
			SourToutStatOff sourToutStatOff = new SourToutStatOff();
			sourToutStatOff.Channel = channel;
			// Sense time out behavior after measurement
			SensToutStatOff sensToutStatOff = new SensToutStatOff();
			sensToutStatOff.Channel = channel;

			// Commands go out in this fixed order. Sense timeout is written before source timeout,
			// the reverse of the order they are built in.
			cuio.Write(armAcqSourAint);
			cuio.Write(armTranSourAint);
			cuio.Write(trigAcqSourAint);
			cuio.Write(trigAcqCoun);
			cuio.Write(trigTranSourAint);
			cuio.Write(trigTandCoun);
			cuio.Write(sensToutStatOff);
			cuio.Write(sourToutStatOff);
		}

		//----------------------
		// stabilizeChannel
		//----------------------
		private void stabilizeChannel(IControlUnitIO cuio)
		{
			// Trigger setup is resent first so the channel starts from a known trigger state
			// before its output is set.
			initializeTriggerSystem(cuio);

			// Current protection value.
			SensCurrProt sensCurrProt = new SensCurrProt();
			sensCurrProt.Channel = channel;
			// 100 uA current compliance while held at fixed voltage.
			sensCurrProt.Protection = 0.0001; // 100uA
			// Voltage Fixed Voltage
			SourVoltModeFix sourVoltModeFix = new SourVoltModeFix();
			sourVoltModeFix.Channel = channel;
			// Sets immediate output value.
			SourVoltImm sourVoltImm = new SourVoltImm();
			sourVoltImm.Channel = channel;
			// Sets trigger output value.
			SourVoltTrig sourVoltTrig = new SourVoltTrig();
			sourVoltTrig.Channel = channel;
			// The output mode is Constant voltage output
			SourFuncModeVolt sourFuncModeVolt = new SourFuncModeVolt();
			sourFuncModeVolt.Channel = channel;
            // Output waveform is DC.
            SourFuncShapDC sourFuncShapDC = new SourFuncShapDC();
            sourFuncShapDC.Channel = channel;
            OutpOnAutoOn outpOnAutoOn = new OutpOnAutoOn(channel);
			// Extra output is OFF.
			OutpHcapOff outpHcapOff = new OutpHcapOff();
			outpHcapOff.Channel = channel;

			cuio.Write(sensCurrProt);
			cuio.Write(sourVoltModeFix);
			cuio.Write(sourVoltImm);
			cuio.Write(sourVoltTrig);
			cuio.Write(sourFuncModeVolt);
            cuio.Write(sourFuncShapDC);
			cuio.Write(outpOnAutoOn);
			cuio.Write(outpHcapOff);
			// After stabilizing, the port is marked as not high voltage.
			isHighVoltage = false;
		}
		/// <summary>
		/// >
		/// Implements the Idle member.
		/// </summary>
		//--------------
		// IdleChannel
		//--------------
		protected virtual void IdleChannel(IControlUnitIO cuio)
		{
			initializeTriggerSystem(cuio);
		}
		//--------------
		// ActivateChannel
		//--------------
		protected virtual void ActivateChannel(IControlUnitIO cuio)
		{
			cuio.Write(new Outp(true, channel));
		}
		//--------------------
		// InactivateChannel
		//--------------------
		protected virtual void InactivateChannel(IControlUnitIO cuio)
		{
			// Output is switched off first, then the low terminal is set with OutpLowGro.
			cuio.Write(new Outp(false, channel));
			OutpLowGro outpLowGro = new OutpLowGro();
			outpLowGro.Channel = channel;
			cuio.Write(outpLowGro);
		}
		//-------------
		// DampChannel
		//-------------
		protected virtual void DampChannel(IControlUnitIO cuio)
		{
			// Damp, Stabilize and Resume all send the same stabilize sequence unless a subclass
			// overrides them.
			stabilizeChannel(cuio);
		}
		//----------------------
		// StabilizeChannel
		//----------------------
		protected virtual void StabilizeChannel(IControlUnitIO cuio)
		{
			stabilizeChannel(cuio);
		}
		//----------------------
		// ResumeChannel
		//----------------------
		protected virtual void ResumeChannel(IControlUnitIO cuio)
		{
			stabilizeChannel(cuio);
		}
	}
}
