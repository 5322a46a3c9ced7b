namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:MODE LIST": the current output of the channel follows the list of levels given by ":SOURce[c]:LIST:CURRent".
	/// </summary>
	public class SourCurrModeList : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrModeList"/> class.
		/// </summary>
		public SourCurrModeList()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:MODE LIST".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:MODE LIST";
		}
	}
}
