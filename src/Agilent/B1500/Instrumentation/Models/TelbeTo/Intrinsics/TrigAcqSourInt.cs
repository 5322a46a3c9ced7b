namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:SOURce INT&lt;n&gt;": the channel's measurement (acquire) is triggered from internal bus n.
	/// </summary>
	public class TrigAcqSourInt : ChannelCommand
	{
		private readonly int bus;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqSourInt"/> class.
		/// </summary>
		/// <param name="bus">The internal bus, 1 or 2.</param>
		public TrigAcqSourInt(int bus)
		{
			this.bus = bus;
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:ACQ:SOUR INT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:SOUR INT" + Format(this.bus);
		}
	}
}
