namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:ACQuire:SOURce EXT2": the channel's measurement (acquire) is armed from digital I/O pin 2.
	/// </summary>
	public class ArmAcqSourDio2 : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArmAcqSourDio2"/> class.
		/// </summary>
		public ArmAcqSourDio2()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":ARM1:ACQ:SOUR EXT2".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":ACQ:SOUR EXT2";
		}
	}
}
