namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:TOUTput:SIGNal EXT&lt;n&gt;": the channel's source trigger output goes to digital I/O pin n.
	/// </summary>
	public class SourToutSignDio : ChannelCommand
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourToutSignDio"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SourToutSignDio(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:TOUT:SIGN EXT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":TOUT:SIGN EXT" + Format(this.pin);
		}
	}
}
