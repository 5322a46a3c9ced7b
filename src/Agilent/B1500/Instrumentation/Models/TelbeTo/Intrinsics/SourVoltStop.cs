namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage:STOP &lt;level&gt;": sets the stop voltage of the channel's sweep.
	/// </summary>
	public class SourVoltStop : ChannelCommand
	{
		private double stop;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltStop"/> class.
		/// </summary>
		public SourVoltStop()
		{
		}

		/// <summary>
		/// Gets or sets the sweep stop voltage in V.
		/// </summary>
		public double Stop
		{
			get
			{
				return this.stop;
			}
			set
			{
				this.stop = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:VOLT:STOP &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT:STOP " + Format(this.stop);
		}
	}
}
