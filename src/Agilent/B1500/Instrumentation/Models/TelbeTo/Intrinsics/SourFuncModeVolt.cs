namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:FUNCtion:MODE VOLT": makes the channel a voltage source.
	/// </summary>
	public class SourFuncModeVolt : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourFuncModeVolt"/> class.
		/// </summary>
		public SourFuncModeVolt()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:FUNC:MODE VOLT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":FUNC:MODE VOLT";
		}
	}
}
