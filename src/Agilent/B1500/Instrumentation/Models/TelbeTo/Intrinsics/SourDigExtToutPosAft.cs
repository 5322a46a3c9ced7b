namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:EXTernal&lt;n&gt;:TOUTput:POSition AFTer": the trigger output of pin n comes after the triggering action.
	/// </summary>
	public class SourDigExtToutPosAft : Command
	{
		private readonly int pin;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigExtToutPosAft"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		public SourDigExtToutPosAft(int pin)
		{
			this.pin = pin;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:EXT&lt;n&gt;:TOUT:POS AFT".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:EXT" + Format(this.pin) + ":TOUT:POS AFT";
		}
	}
}
