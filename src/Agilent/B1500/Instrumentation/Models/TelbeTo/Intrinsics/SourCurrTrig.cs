namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:TRIGgered &lt;level&gt;": sets the current the channel outputs on its next transient trigger (e.g. a pulse peak).
	/// </summary>
	public class SourCurrTrig : ChannelCommand
	{
		private double source;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrTrig"/> class.
		/// </summary>
		public SourCurrTrig()
		{
		}

		/// <summary>
		/// Gets or sets the triggered output current in A.
		/// </summary>
		public double Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:TRIG &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:TRIG " + Format(this.source);
		}
	}
}
