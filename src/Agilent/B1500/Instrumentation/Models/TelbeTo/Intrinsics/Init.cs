namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":INITiate[:IMMediate][:ALL] (@list)": starts the transient and acquire actions of the
	/// listed channels (sweeps, pulses, sampling and measurements). Its mnemonic is ":INIT".
	/// </summary>
	public class Init : ChannelListCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Init"/> class.
		/// </summary>
		/// <param name="channels">The channels to start, all of one frame.</param>
		public Init(ChannelCollection channels)
			: base(channels)
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":INIT (@1,2)".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":INIT " + this.FormatChannels();
		}
	}
}
