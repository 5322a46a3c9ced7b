namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:NPLCycles:AUTO OFF": the channel integrates for the time that was set.
	/// </summary>
	public class SensVoltNplcAutoOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltNplcAutoOff"/> class.
		/// </summary>
		public SensVoltNplcAutoOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:NPLC:AUTO OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:NPLC:AUTO OFF";
		}
	}
}
