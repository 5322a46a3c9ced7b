namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:RANGe:AUTO:LLIMit MINimum": the automatic current output ranging may go down to the lowest range.
	/// </summary>
	public class SourCurrRangAutoLlimMin : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrRangAutoLlimMin"/> class.
		/// </summary>
		public SourCurrRangAutoLlimMin()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:RANG:AUTO:LLIM MIN".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:RANG:AUTO:LLIM MIN";
		}
	}
}
