namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:SOURce INT&lt;n&gt;": the channel's source output (transient) is triggered from internal bus n.
	/// </summary>
	public class TrigTranSourInt : ChannelCommand
	{
		private readonly int bus;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranSourInt"/> class.
		/// </summary>
		/// <param name="bus">The internal bus, 1 or 2.</param>
		public TrigTranSourInt(int bus)
		{
			this.bus = bus;
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:SOUR INT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:SOUR INT" + Format(this.bus);
		}
	}
}
