namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:TOUTput[:STATe] OFF": the channel emits no trigger output at the end of a source.
	/// </summary>
	public class SourToutStatOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourToutStatOff"/> class.
		/// </summary>
		public SourToutStatOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:TOUT:STAT OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":TOUT:STAT OFF";
		}
	}
}
