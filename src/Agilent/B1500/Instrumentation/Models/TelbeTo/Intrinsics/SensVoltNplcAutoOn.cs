namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:NPLCycles:AUTO ON": the instrument chooses the integration time of the channel.
	/// </summary>
	public class SensVoltNplcAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltNplcAutoOn"/> class.
		/// </summary>
		public SensVoltNplcAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:NPLC:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:NPLC:AUTO ON";
		}
	}
}
