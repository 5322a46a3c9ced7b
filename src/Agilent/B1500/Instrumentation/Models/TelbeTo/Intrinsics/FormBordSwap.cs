namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":FORMat:BORDer SWAPped": binary data are sent least significant byte first.
	/// </summary>
	public class FormBordSwap : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FormBordSwap"/> class.
		/// </summary>
		public FormBordSwap()
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":FORM:BORD SWAP".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":FORM:BORD SWAP";
		}
	}
}
