namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO OFF": the channel measures voltage in a fixed range.
	/// </summary>
	public class SensVoltRangAutoOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoOff"/> class.
		/// </summary>
		public SensVoltRangAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:AUTO OFF";
		}
	}
}
