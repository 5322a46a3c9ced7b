namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:TOUTput[:STATe] ON": the channel emits a trigger output at the end of each measurement.
	/// </summary>
	public class SensToutStatOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensToutStatOn"/> class.
		/// </summary>
		public SensToutStatOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:TOUT:STAT ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":TOUT:STAT ON";
		}
	}
}
