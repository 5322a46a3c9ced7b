namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:EXTernal&lt;n&gt;:FUNCtion TINP": makes digital I/O pin n a trigger input.
	/// </summary>
	public class SourDigExtFuncTinp : Command
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigExtFuncTinp"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SourDigExtFuncTinp(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:EXT&lt;n&gt;:FUNC TINP".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:EXT" + Format(this.pin) + ":FUNC TINP";
		}
	}
}
