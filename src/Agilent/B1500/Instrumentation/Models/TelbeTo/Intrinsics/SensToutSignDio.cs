namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:TOUTput:SIGNal EXT&lt;n&gt;": the channel's measurement trigger output goes to digital I/O pin n.
	/// </summary>
	public class SensToutSignDio : ChannelCommand
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensToutSignDio"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SensToutSignDio(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:TOUT:SIGN EXT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":TOUT:SIGN EXT" + Format(this.pin);
		}
	}
}
