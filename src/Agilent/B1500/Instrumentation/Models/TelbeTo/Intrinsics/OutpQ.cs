namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":OUTPut[c]?": asks whether the channel's output is on; <see cref="OutpQR"/> reads the reply.
	/// </summary>
	public class OutpQ : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpQ"/> class.
		/// </summary>
		public OutpQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + "?";
		}
	}
}
