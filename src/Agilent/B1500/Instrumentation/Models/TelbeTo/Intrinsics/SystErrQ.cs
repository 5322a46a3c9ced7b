namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The query ":SYSTem:ERRor[:NEXT]?": takes the oldest entry from the error queue; <see cref="SystErrQR"/> reads the reply.
	/// </summary>
	public class SystErrQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystErrQ"/> class.
		/// </summary>
		public SystErrQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":SYST:ERR?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SYST:ERR?";
		}
	}
}
