namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:FUNCtion[:SHAPe] DC": the channel outputs DC levels.
	/// </summary>
	public class SourFuncShapDC : ChannelCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourFuncShapDC"/> class.
		/// </summary>
		public SourFuncShapDC()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:FUNC:SHAP DC".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":FUNC:SHAP DC";
		}
	}
}
