namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:PROTection &lt;limit&gt;": sets the voltage compliance of the channel.
	/// </summary>
	public class SensVoltProt : ChannelCommand
	{
		private double protection;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltProt"/> class.
		/// </summary>
		public SensVoltProt()
		{
		}

		/// <summary>
		/// Gets or sets the compliance in V.
		/// </summary>
		public double Protection
		{
			get
			{
				return this.protection;
			}
			set
			{
				this.protection = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SENS1:VOLT:PROT &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":VOLT:PROT " + Format(this.protection);
		}
	}
}
