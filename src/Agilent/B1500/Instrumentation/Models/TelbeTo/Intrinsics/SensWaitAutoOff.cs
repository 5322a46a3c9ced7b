namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:WAIT:AUTO OFF": the measurement wait time is the offset only.
	/// </summary>
	public class SensWaitAutoOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensWaitAutoOff"/> class.
		/// </summary>
		public SensWaitAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:WAIT:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":WAIT:AUTO OFF";
		}
	}
}
