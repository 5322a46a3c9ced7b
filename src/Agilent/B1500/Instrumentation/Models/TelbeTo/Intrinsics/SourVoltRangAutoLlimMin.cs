namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:RANGe:AUTO:LLIMit MINimum": the automatic voltage output ranging may go down to the lowest range.
	/// </summary>
	public class SourVoltRangAutoLlimMin : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltRangAutoLlimMin"/> class.
		/// </summary>
		public SourVoltRangAutoLlimMin()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:RANG:AUTO:LLIM MIN".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:RANG:AUTO:LLIM MIN";
		}
	}
}
