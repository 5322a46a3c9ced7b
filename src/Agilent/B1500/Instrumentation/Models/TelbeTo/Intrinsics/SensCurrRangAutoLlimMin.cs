namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:LLIMit MINimum": the automatic current measurement ranging may go down to the lowest range.
	/// </summary>
	public class SensCurrRangAutoLlimMin : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoLlimMin"/> class.
		/// </summary>
		public SensCurrRangAutoLlimMin()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO:LLIM MIN".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO:LLIM MIN";
		}
	}
}
