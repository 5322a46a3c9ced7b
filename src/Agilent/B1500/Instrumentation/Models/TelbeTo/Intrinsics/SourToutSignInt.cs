namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:TOUTput:SIGNal INT&lt;n&gt;": the channel's source trigger output goes to internal bus n.
	/// </summary>
	public class SourToutSignInt : ChannelCommand
	{
		private readonly int bus;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourToutSignInt"/> class.
		/// </summary>
		/// <param name="bus">The internal bus, 1 or 2.</param>
		public SourToutSignInt(int bus)
		{
			this.bus = bus;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:TOUT:SIGN INT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":TOUT:SIGN INT" + Format(this.bus);
		}
	}
}
