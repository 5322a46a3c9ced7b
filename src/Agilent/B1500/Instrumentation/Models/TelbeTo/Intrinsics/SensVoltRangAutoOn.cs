namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO ON": the channel chooses its voltage measurement range automatically.
	/// </summary>
	public class SensVoltRangAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoOn"/> class.
		/// </summary>
		public SensVoltRangAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:AUTO ON";
		}
	}
}
