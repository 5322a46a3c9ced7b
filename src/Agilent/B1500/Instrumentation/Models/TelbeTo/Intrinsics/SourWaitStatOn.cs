namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:WAIT[:STATe] ON": the channel waits before each source.
	/// </summary>
	public class SourWaitStatOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourWaitStatOn"/> class.
		/// </summary>
		public SourWaitStatOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:WAIT:STAT ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":WAIT:STAT ON";
		}
	}
}
