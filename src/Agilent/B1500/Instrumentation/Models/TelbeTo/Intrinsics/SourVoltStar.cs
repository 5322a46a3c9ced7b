namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:STARt &lt;level&gt;": sets the start voltage of the channel's sweep.
	/// </summary>
	public class SourVoltStar : ChannelCommand
	{
		private double start;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltStar"/> class.
		/// </summary>
		public SourVoltStar()
		{
		}

		/// <summary>
		/// Gets or sets the sweep start voltage in V.
		/// </summary>
		public double Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:STAR &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:STAR " + Format(this.start);
		}
	}
}
