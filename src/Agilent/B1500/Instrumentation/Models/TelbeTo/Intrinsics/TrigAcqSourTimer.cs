namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:SOURce TIMer": the channel's measurement (acquire) is triggered by the timer.
	/// </summary>
	public class TrigAcqSourTimer : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqSourTimer"/> class.
		/// </summary>
		public TrigAcqSourTimer()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:ACQ:SOUR TIM".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:SOUR TIM";
		}
	}
}
