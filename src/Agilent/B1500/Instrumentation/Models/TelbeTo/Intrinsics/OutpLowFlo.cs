namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:LOW FLOat": leaves the channel's low terminal floating.
	/// </summary>
	public class OutpLowFlo : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpLowFlo"/> class.
		/// </summary>
		public OutpLowFlo()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:LOW FLO".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":LOW FLO";
		}
	}
}
