namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:MODE SWE": the voltage output of the channel follows a staircase sweep (start, stop, points).
	/// </summary>
	public class SourVoltModeSwe : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltModeSwe"/> class.
		/// </summary>
		public SourVoltModeSwe()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:MODE SWE".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:MODE SWE";
		}
	}
}
