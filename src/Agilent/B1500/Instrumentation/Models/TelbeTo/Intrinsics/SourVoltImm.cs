namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:VOLTage[:LEVel][:IMMediate] &lt;level&gt;": sets the voltage the channel outputs now.
	/// </summary>
	public class SourVoltImm : ChannelCommand
	{
		private double source;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourVoltImm"/> class.
		/// </summary>
		public SourVoltImm()
		{
		}

		/// <summary>
		/// Gets or sets the output voltage in V.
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
		/// Gets the message text, e.g. ":SOUR1:VOLT &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":VOLT " + Format(this.source);
		}
	}
}
