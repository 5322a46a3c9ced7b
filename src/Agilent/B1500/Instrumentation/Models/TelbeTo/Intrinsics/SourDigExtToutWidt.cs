namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:EXTernal&lt;n&gt;:TOUTput:WIDTh &lt;time&gt;": sets the pulse width of the trigger
	/// output of digital I/O pin n.
	/// </summary>
	public class SourDigExtToutWidt : Command
	{
		private readonly int pin;
		private readonly double width;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigExtToutWidt"/> class.
		/// </summary>
		/// <param name="pin">The digital I/O pin, 1 to 14.</param>
		/// <param name="width">The trigger pulse width in s.</param>
		public SourDigExtToutWidt(int pin, double width)
		{
			this.pin = pin;
			this.width = width;
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:EXT3:TOUT:WIDT 1E-05".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:EXT" + Format(this.pin) + ":TOUT:WIDT " + Format(this.width);
		}
	}
}
