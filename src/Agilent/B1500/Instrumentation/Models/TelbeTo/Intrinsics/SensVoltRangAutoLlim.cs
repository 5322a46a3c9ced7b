namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO:LLIMit &lt;range&gt;": sets the lowest range of the automatic voltage measurement ranging.
	/// </summary>
	public class SensVoltRangAutoLlim : ChannelCommand
	{
		private double range;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoLlim"/> class.
		/// </summary>
		public SensVoltRangAutoLlim()
		{
		}

		/// <summary>
		/// Gets or sets the lower limit range in V.
		/// </summary>
		public double Range
		{
			get
			{
				return this.range;
			}
			set
			{
				this.range = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:AUTO:LLIM &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:AUTO:LLIM " + Format(this.range);
		}
	}
}
