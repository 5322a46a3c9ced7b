namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:MODE FIX": the voltage output of the channel follows a fixed level (the immediate/triggered level).
	/// </summary>
	public class SourVoltModeFix : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltModeFix"/> class.
		/// </summary>
		public SourVoltModeFix()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:MODE FIX".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:MODE FIX";
		}
	}
}
