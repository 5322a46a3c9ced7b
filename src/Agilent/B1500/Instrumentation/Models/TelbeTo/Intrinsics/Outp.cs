namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c][:STATe] ON|OFF": switches the output of the channel on or off.
	/// </summary>
	public class Outp : ChannelCommand
	{
		private readonly bool on;

		/// <summary>
		/// Initializes a new instance of the <see cref="Outp"/> class.
		/// </summary>
		/// <param name="on"><see langword="true"/> to switch the output on, <see langword="false"/> to switch it off.</param>
		/// <param name="channel">The channel.</param>
		public Outp(bool on, Channel channel)
			: base(channel)
		{
			this.on = on;
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1 ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + (this.on ? " ON" : " OFF");
		}
	}
}
