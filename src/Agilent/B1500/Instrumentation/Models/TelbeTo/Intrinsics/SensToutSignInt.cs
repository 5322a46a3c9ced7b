namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:TOUTput:SIGNal INT&lt;n&gt;": the channel's measurement trigger output goes to internal bus n.
	/// </summary>
	public class SensToutSignInt : ChannelCommand
	{
		private readonly int bus;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensToutSignInt"/> class.
		/// </summary>
		/// <param name="bus">The internal bus, 1 or 2.</param>
		public SensToutSignInt(int bus)
		{
			this.bus = bus;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:TOUT:SIGN INT&lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":TOUT:SIGN INT" + Format(this.bus);
		}
	}
}
