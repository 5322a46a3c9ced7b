namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:BYPass ONCE": the channel's next transient trigger is taken at once, without waiting for its source.
	/// </summary>
	public class TrigTranBypOnce : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranBypOnce"/> class.
		/// </summary>
		public TrigTranBypOnce()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:BYP ONCE".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:BYP ONCE";
		}
	}
}
