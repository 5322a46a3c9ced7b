namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:SOURce AINT": the channel's source output (transient) is triggered automatically (internal).
	/// </summary>
	public class TrigTranSourAint : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranSourAint"/> class.
		/// </summary>
		public TrigTranSourAint()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:SOUR AINT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:SOUR AINT";
		}
	}
}
