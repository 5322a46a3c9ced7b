namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:NPLCycles &lt;n&gt;": sets the integration time of the channel's measurements in power-line cycles.
	/// </summary>
	public class SensVoltNplc : ChannelCommand
	{
		private double nplc;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltNplc"/> class.
		/// </summary>
		public SensVoltNplc()
		{
		}

		/// <summary>
		/// Gets or sets the integration time in power-line cycles.
		/// </summary>
		public double Nplc
		{
			get
			{
				return this.nplc;
			}
			set
			{
				this.nplc = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:NPLC &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:NPLC " + Format(this.nplc);
		}
	}
}
