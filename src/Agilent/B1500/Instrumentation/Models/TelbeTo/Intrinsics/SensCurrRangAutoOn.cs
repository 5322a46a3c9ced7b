namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO ON": the channel chooses its current measurement range automatically.
	/// </summary>
	public class SensCurrRangAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoOn"/> class.
		/// </summary>
		public SensCurrRangAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO ON";
		}
	}
}
