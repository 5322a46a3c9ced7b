namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:FUNCtion[:SHAPe] PULSe": the channel outputs pulses (base = immediate level, peak = triggered level).
	/// </summary>
	public class SourFuncShapPuls : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourFuncShapPuls"/> class.
		/// </summary>
		public SourFuncShapPuls()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:FUNC:SHAP PULS".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":FUNC:SHAP PULS";
		}
	}
}
