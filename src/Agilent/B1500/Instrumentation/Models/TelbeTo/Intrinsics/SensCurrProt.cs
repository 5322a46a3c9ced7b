namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:PROTection &lt;limit&gt;": sets the current compliance of the channel.
	/// </summary>
	public class SensCurrProt : ChannelCommand
	{
		private double protection;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrProt"/> class.
		/// </summary>
		public SensCurrProt()
		{
		}

		/// <summary>
		/// Gets or sets the compliance in A.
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
		/// Gets the message text, e.g. ":SENS1:CURR:PROT &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":CURR:PROT " + Format(this.protection);
		}
	}
}
