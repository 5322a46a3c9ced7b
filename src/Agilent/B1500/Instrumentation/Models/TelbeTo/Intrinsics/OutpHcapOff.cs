namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:HCAPacitance OFF": disables the high capacitance mode of the channel.
	/// </summary>
	public class OutpHcapOff : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpHcapOff"/> class.
		/// </summary>
		public OutpHcapOff()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":OUTP1:HCAP OFF".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":OUTP" + this.Suffix + ":HCAP OFF";
		}
	}
}
