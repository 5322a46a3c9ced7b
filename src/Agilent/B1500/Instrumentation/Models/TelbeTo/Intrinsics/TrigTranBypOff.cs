namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:BYPass OFF": the channel's transient triggers always wait for their source.
	/// </summary>
	public class TrigTranBypOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranBypOff"/> class.
		/// </summary>
		public TrigTranBypOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:BYP OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:BYP OFF";
		}
	}
}
