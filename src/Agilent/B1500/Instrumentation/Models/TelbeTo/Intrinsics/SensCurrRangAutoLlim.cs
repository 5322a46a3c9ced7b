namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:LLIMit &lt;range&gt;": sets the lowest range of the automatic current measurement ranging.
	/// </summary>
	public class SensCurrRangAutoLlim : ChannelCommand
	{
		private double range;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoLlim"/> class.
		/// </summary>
		public SensCurrRangAutoLlim()
		{
		}

		/// <summary>
		/// Gets or sets the lower limit range in A.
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
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO:LLIM &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO:LLIM " + Format(this.range);
		}
	}
}
