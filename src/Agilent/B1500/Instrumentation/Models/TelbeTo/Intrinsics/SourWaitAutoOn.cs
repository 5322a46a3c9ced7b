namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:WAIT:AUTO ON": the source wait time is the instrument's initial wait time times the gain, plus the offset.
	/// </summary>
	public class SourWaitAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourWaitAutoOn"/> class.
		/// </summary>
		public SourWaitAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:WAIT:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":WAIT:AUTO ON";
		}
	}
}
