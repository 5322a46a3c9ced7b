namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Base of the messages ":OUTPut[c]:FILTer:LPASs[:STATe] ON|OFF", which insert or remove the channel's output low-pass filter.
	/// </summary>
	public abstract class OutpFiltLpasStat : ChannelCommand
	{
		private readonly string state;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutpFiltLpasStat"/> class.
		/// </summary>
		/// <param name="state">The state parameter: ON or OFF.</param>
		protected OutpFiltLpasStat(string state)
		{
			this.state = state;
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:FILT:LPAS:STAT &lt;n&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":FILT:LPAS:STAT " + this.state;
		}
	}
}
