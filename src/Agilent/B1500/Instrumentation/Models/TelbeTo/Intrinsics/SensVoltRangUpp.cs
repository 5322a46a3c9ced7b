namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe[:UPPer] &lt;range&gt;": sets the fixed voltage measurement range.
	/// </summary>
	public class SensVoltRangUpp : ChannelCommand
	{
		private double range;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangUpp"/> class.
		/// </summary>
		public SensVoltRangUpp()
		{
		}

		/// <summary>
		/// Gets or sets the range in V.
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
		/// Gets the message text, e.g. ":SENS1:VOLT:RANG:UPP &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:RANG:UPP " + Format(this.range);
		}
	}
}
