namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":SYSTem:LFRequency?": asks the power-line frequency; <see cref="SystLfrQR"/> reads the reply.
	/// </summary>
	public class SystLfrQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystLfrQ"/> class.
		/// </summary>
		public SystLfrQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SYST:LFR?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SYST:LFR?";
		}
	}
}
