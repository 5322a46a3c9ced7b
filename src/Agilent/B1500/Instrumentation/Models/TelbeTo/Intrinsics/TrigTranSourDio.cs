namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:SOURce EXT&lt;n&gt;": the channel's source output (transient) is triggered from digital I/O pin n.
	/// </summary>
	public class TrigTranSourDio : ChannelCommand
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranSourDio"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public TrigTranSourDio(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:SOUR EXT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:SOUR EXT" + Format(this.pin);
		}
	}
}
