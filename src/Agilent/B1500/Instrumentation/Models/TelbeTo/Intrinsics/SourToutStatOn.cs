namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:TOUTput[:STATe] ON": the channel emits a trigger output at the end of each source.
	/// </summary>
	public class SourToutStatOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourToutStatOn"/> class.
		/// </summary>
		public SourToutStatOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:TOUT:STAT ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":TOUT:STAT ON";
		}
	}
}
