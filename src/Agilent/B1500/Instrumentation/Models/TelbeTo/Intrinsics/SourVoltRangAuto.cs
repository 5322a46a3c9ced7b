namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:RANGe:AUTO ON": the channel chooses its voltage output range automatically.
	/// </summary>
	public class SourVoltRangAuto : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltRangAuto"/> class.
		/// </summary>
		public SourVoltRangAuto()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:RANG:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:RANG:AUTO ON";
		}
	}
}
