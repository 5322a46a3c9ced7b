namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:WAIT[:STATe] ON": the channel waits before each measurement.
	/// </summary>
	public class SensWaitStatOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensWaitStatOn"/> class.
		/// </summary>
		public SensWaitStatOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:WAIT:STAT ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":WAIT:STAT ON";
		}
	}
}
