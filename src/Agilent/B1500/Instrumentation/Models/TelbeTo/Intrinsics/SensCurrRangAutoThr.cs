namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:THReshold &lt;rate&gt;": sets the rate, in percent of the range, at which the automatic current ranging changes range.
	/// </summary>
	public class SensCurrRangAutoThr : ChannelCommand
	{
		private double rate;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoThr"/> class.
		/// </summary>
		public SensCurrRangAutoThr()
		{
		}

		/// <summary>
		/// Gets or sets the threshold rate in percent.
		/// </summary>
		public double Rate
		{
			get
			{
				return this.rate;
			}
			set
			{
				this.rate = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:CURR:RANG:AUTO:THR &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:RANG:AUTO:THR " + Format(this.rate);
		}
	}
}
