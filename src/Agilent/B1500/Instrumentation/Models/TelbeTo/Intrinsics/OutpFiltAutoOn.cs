namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:FILTer[:LPASs]:AUTO ON": the instrument chooses the output filter of the channel.
	/// </summary>
	public class OutpFiltAutoOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpFiltAutoOn"/> class.
		/// </summary>
		public OutpFiltAutoOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:FILT:AUTO ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":FILT:AUTO ON";
		}
	}
}
