namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:TOUTput[:STATe] OFF": the channel emits no trigger output at the end of a measurement.
	/// </summary>
	public class SensToutStatOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensToutStatOff"/> class.
		/// </summary>
		public SensToutStatOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:TOUT:STAT OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":TOUT:STAT OFF";
		}
	}
}
