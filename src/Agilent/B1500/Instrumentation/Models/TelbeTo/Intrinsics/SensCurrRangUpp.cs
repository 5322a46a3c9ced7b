namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe[:UPPer] &lt;range&gt;": sets the fixed current measurement range.
	/// </summary>
	public class SensCurrRangUpp : ChannelCommand
	{
		private double range;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangUpp"/> class.
		/// </summary>
		public SensCurrRangUpp()
		{
		}

		/// <summary>
		/// Gets or sets the range in A.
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
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:UPP &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:UPP " + Format(this.range);
		}
	}
}
