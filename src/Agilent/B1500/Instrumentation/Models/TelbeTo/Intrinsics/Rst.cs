namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The common command "*RST": resets the instrument to its initial settings.
	/// </summary>
	public class Rst : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Rst"/> class.
		/// </summary>
		public Rst()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. "*RST".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return "*RST";
		}
	}
}
