namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:POINts &lt;n&gt;": sets the number of steps of the channel's voltage sweep.
	/// </summary>
	public class SourVoltPoin : ChannelCommand
	{
		private int points;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltPoin"/> class.
		/// </summary>
		public SourVoltPoin()
		{
		}

		/// <summary>
		/// Gets or sets the number of sweep steps.
		/// </summary>
		public int Points
		{
			get
			{
				return this.points;
			}
			set
			{
				this.points = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:POIN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:POIN " + Format(this.points);
		}
	}
}
