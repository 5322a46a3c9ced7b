namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common command "*CLS": clears the status registers and the error queue.
	/// </summary>
	public class Cls : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Cls"/> class.
		/// </summary>
		public Cls()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. "*CLS".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*CLS";
		}
	}
}
