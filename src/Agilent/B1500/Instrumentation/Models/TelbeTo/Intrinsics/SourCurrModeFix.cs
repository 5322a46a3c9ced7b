namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:MODE FIX": the current output of the channel follows a fixed level (the immediate/triggered level).
	/// </summary>
	public class SourCurrModeFix : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrModeFix"/> class.
		/// </summary>
		public SourCurrModeFix()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:MODE FIX".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:MODE FIX";
		}
	}
}
