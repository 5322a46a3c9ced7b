namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:WAIT:AUTO ON": the measurement wait time is the instrument's initial wait time times the gain, plus the offset.
	/// </summary>
	public class SensWaitAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensWaitAutoOn"/> class.
		/// </summary>
		public SensWaitAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:WAIT:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":WAIT:AUTO ON";
		}
	}
}
