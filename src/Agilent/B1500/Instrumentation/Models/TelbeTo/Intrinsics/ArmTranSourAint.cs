namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:TRANsient:SOURce AINT": the channel's source output (transient) is armed automatically (internal).
	/// </summary>
	public class ArmTranSourAint : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ArmTranSourAint"/> class.
		/// </summary>
		public ArmTranSourAint()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":ARM1:TRAN:SOUR AINT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":TRAN:SOUR AINT";
		}
	}
}
