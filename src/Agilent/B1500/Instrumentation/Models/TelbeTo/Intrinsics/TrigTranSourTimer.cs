namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:SOURce TIMer": the channel's source output (transient) is triggered by the timer.
	/// </summary>
	public class TrigTranSourTimer : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranSourTimer"/> class.
		/// </summary>
		public TrigTranSourTimer()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:SOUR TIM".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:SOUR TIM";
		}
	}
}
