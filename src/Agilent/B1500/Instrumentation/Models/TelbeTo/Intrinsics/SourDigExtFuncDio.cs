namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:EXTernal&lt;n&gt;:FUNCtion DIO": makes digital I/O pin n a general-purpose digital input/output.
	/// </summary>
	public class SourDigExtFuncDio : Command
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigExtFuncDio"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SourDigExtFuncDio(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:EXT&lt;n&gt;:FUNC DIO".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:EXT" + Format(this.pin) + ":FUNC DIO";
		}
	}
}
