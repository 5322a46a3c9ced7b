namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:RANGe:AUTO ON": the channel chooses its current output range automatically.
	/// </summary>
	public class SourCurrRangAuto : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrRangAuto"/> class.
		/// </summary>
		public SourCurrRangAuto()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:RANG:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:RANG:AUTO ON";
		}
	}
}
