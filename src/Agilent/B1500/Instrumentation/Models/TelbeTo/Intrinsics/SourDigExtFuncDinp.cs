namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:EXTernal&lt;n&gt;:FUNCtion DINP": makes digital I/O pin n a digital input.
	/// </summary>
	public class SourDigExtFuncDinp : Command
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigExtFuncDinp"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SourDigExtFuncDinp(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:EXT&lt;n&gt;:FUNC DINP".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:EXT" + Format(this.pin) + ":FUNC DINP";
		}
	}
}
