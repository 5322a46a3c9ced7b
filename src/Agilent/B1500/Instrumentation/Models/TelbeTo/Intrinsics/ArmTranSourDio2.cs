namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:TRANsient:SOURce EXT2": the channel's source output (transient) is armed from digital I/O pin 2.
	/// </summary>
	public class ArmTranSourDio2 : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArmTranSourDio2"/> class.
		/// </summary>
		public ArmTranSourDio2()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":ARM1:TRAN:SOUR EXT2".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":TRAN:SOUR EXT2";
		}
	}
}
