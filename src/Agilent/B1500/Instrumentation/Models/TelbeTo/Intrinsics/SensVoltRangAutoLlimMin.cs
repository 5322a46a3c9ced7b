namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO:LLIMit MINimum": the automatic voltage measurement ranging may go down to the lowest range.
	/// </summary>
	public class SensVoltRangAutoLlimMin : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoLlimMin"/> class.
		/// </summary>
		public SensVoltRangAutoLlimMin()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:AUTO:LLIM MIN".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:AUTO:LLIM MIN";
		}
	}
}
