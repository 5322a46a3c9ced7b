namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:FUNCtion:MODE CURR": makes the channel a current source.
	/// </summary>
	public class SourFuncModeCurr : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourFuncModeCurr"/> class.
		/// </summary>
		public SourFuncModeCurr()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:FUNC:MODE CURR".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":FUNC:MODE CURR";
		}
	}
}
