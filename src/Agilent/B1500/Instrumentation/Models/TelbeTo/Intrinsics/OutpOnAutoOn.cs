namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:ON:AUTO ON": the output of the channel is switched on automatically when the
	/// channel is initiated.
	/// </summary>
	public class OutpOnAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpOnAutoOn"/> class.
		/// </summary>
		/// <param name="channel">The channel.</param>
		public OutpOnAutoOn(Channel channel)
			: base(channel)
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:ON:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":ON:AUTO ON";
		}
	}
}
