namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:MODE LIST": the voltage output of the channel follows the list of levels given by ":SOURce[c]:LIST:VOLTage".
	/// </summary>
	public class SourVoltModeList : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltModeList"/> class.
		/// </summary>
		public SourVoltModeList()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:MODE LIST".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:MODE LIST";
		}
	}
}
