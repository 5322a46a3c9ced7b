namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO OFF": the channel measures current in a fixed range.
	/// </summary>
	public class SensCurrRangAutoOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoOff"/> class.
		/// </summary>
		public SensCurrRangAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO OFF";
		}
	}
}
