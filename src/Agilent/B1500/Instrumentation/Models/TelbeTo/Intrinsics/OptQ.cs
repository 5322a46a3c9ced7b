namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common query "*OPT?": asks the installed options; <see cref="OptQR"/> reads the reply.
	/// </summary>
	public class OptQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OptQ"/> class.
		/// </summary>
		public OptQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. "*OPT?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*OPT?";
		}
	}
}
