namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:HCAPacitance ON": enables the high capacitance mode of the channel.
	/// </summary>
	public class OutpHcapOn : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpHcapOn"/> class.
		/// </summary>
		public OutpHcapOn()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:HCAP ON".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":HCAP ON";
		}
	}
}
