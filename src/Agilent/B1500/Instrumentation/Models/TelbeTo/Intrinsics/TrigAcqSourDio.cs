namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:SOURce EXT&lt;n&gt;": the channel's measurement (acquire) is triggered from digital I/O pin n.
	/// </summary>
	public class TrigAcqSourDio : ChannelCommand
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqSourDio"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public TrigAcqSourDio(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:ACQ:SOUR EXT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:SOUR EXT" + Format(this.pin);
		}
	}
}
