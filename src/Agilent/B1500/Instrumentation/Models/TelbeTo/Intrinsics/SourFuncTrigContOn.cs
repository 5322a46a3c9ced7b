namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:FUNCtion:TRIGger:CONTinuous ON": the channel keeps its output between triggers.
	/// </summary>
	public class SourFuncTrigContOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourFuncTrigContOn"/> class.
		/// </summary>
		public SourFuncTrigContOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:FUNC:TRIG:CONT ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":FUNC:TRIG:CONT ON";
		}
	}
}
