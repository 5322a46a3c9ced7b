namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:ACQuire:SOURce AINT": the channel's measurement (acquire) is armed automatically (internal).
	/// </summary>
	public class ArmAcqSourAint : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArmAcqSourAint"/> class.
		/// </summary>
		public ArmAcqSourAint()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":ARM1:ACQ:SOUR AINT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":ACQ:SOUR AINT";
		}
	}
}
