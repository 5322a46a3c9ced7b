namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":OUTPut[c]:LOW?": asks the state of the channel's low terminal; <see cref="OutpLowQR"/> reads the reply.
	/// </summary>
	public class OutpLowQ : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpLowQ"/> class.
		/// </summary>
		public OutpLowQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:LOW?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":LOW?";
		}
	}
}
