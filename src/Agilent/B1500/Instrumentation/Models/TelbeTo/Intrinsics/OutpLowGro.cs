namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:LOW GROund": connects the channel's low terminal to ground.
	/// </summary>
	public class OutpLowGro : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpLowGro"/> class.
		/// </summary>
		public OutpLowGro()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:LOW GRO".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":LOW GRO";
		}
	}
}
