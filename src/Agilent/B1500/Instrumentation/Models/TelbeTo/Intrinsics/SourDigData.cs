namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce:DIGital:DATA &lt;n&gt;": sets the output data of the digital I/O pins configured as outputs (bit 0 = pin 1).
	/// </summary>
	public class SourDigData : Command
	{
		private int data;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourDigData"/> class.
		/// </summary>
		public SourDigData()
		{
		}

		/// <summary>
		/// Gets or sets the output data word.
		/// </summary>
		public int Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR:DIG:DATA &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR:DIG:DATA " + Format(this.data);
		}
	}
}
