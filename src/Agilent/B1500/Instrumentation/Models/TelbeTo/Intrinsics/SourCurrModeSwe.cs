namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:MODE SWE": the current output of the channel follows a staircase sweep (start, stop, points).
	/// </summary>
	public class SourCurrModeSwe : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrModeSwe"/> class.
		/// </summary>
		public SourCurrModeSwe()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:MODE SWE".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:MODE SWE";
		}
	}
}
