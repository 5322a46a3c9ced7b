namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:WAIT:AUTO OFF": the source wait time is the offset only.
	/// </summary>
	public class SourWaitAutoOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourWaitAutoOff"/> class.
		/// </summary>
		public SourWaitAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:WAIT:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":WAIT:AUTO OFF";
		}
	}
}
