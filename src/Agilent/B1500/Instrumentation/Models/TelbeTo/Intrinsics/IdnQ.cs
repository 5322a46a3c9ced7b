namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common query "*IDN?": asks the identity of the instrument; <see cref="IdnQR"/> reads the reply.
	/// </summary>
	public class IdnQ : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IdnQ"/> class.
		/// </summary>
		public IdnQ()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. "*IDN?".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*IDN?";
		}
	}
}
