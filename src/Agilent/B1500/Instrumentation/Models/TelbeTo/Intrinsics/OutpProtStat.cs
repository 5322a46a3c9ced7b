namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base of the messages ":OUTPut[c]:PROTection[:STATe] ON|OFF"; with protection on, the channel's output is switched off
	/// when it reaches its compliance.
	/// </summary>
	public abstract class OutpProtStat : ChannelCommand
	{
		private readonly string state;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutpProtStat"/> class.
		/// </summary>
		/// <param name="state">The state parameter: ON or OFF.</param>
		protected OutpProtStat(string state)
		{
			this.state = state;
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:PROT:STAT &lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":PROT:STAT " + this.state;
		}
	}
}
