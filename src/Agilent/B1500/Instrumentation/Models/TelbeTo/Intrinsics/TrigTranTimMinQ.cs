namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":TRIGger:TRANsient:TIMer? MINimum": asks the shortest transient timer period;
	/// <see cref="TrigTranTimMinQR"/> reads the reply. Its mnemonic is the whole message.
	/// </summary>
	public class TrigTranTimMinQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranTimMinQ"/> class.
		/// </summary>
		public TrigTranTimMinQ()
		{
		}

		/// <summary>
		/// Gets the message text, ":TRIG:TRAN:TIM? MIN".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG:TRAN:TIM? MIN";
		}

		/// <summary>
		/// Gets the mnemonic, which includes the MIN parameter: ":TRIG:TRAN:TIM? MIN".
		/// </summary>
		/// <returns>The mnemonic.</returns>
		public override string PeekMnemonic()
		{
			return this.ToCommandString();
		}
	}
}
