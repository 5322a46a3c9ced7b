namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:SOURce AINT": the channel's measurement (acquire) is triggered automatically (internal).
	/// </summary>
	public class TrigAcqSourAint : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqSourAint"/> class.
		/// </summary>
		public TrigAcqSourAint()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:ACQ:SOUR AINT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:SOUR AINT";
		}
	}
}
