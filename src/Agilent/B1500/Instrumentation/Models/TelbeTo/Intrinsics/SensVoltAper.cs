namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:APERture &lt;time&gt;": sets the integration time of the channel's measurements in seconds.
	/// </summary>
	public class SensVoltAper : ChannelCommand
	{
		private double time;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltAper"/> class.
		/// </summary>
		public SensVoltAper()
		{
		}

		/// <summary>
		/// Gets or sets the integration time in s.
		/// </summary>
		public double Time
		{
			get
			{
				return this.time;
			}
			set
			{
				this.time = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:APER &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:APER " + Format(this.time);
		}
	}
}
