namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:TRIGgered &lt;level&gt;": sets the voltage the channel outputs on its next transient trigger (e.g. a pulse peak).
	/// </summary>
	public class SourVoltTrig : ChannelCommand
	{
		private double source;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltTrig"/> class.
		/// </summary>
		public SourVoltTrig()
		{
		}

		/// <summary>
		/// Gets or sets the triggered output voltage in V.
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
		/// Gets the message text, e.g. ":SOUR1:VOLT:TRIG &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:TRIG " + Format(this.source);
		}
	}
}
