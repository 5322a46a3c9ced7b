namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:STARt &lt;level&gt;": sets the start current of the channel's sweep.
	/// </summary>
	public class SourCurrStar : ChannelCommand
	{
		private double start;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrStar"/> class.
		/// </summary>
		public SourCurrStar()
		{
		}

		/// <summary>
		/// Gets or sets the sweep start current in A.
		/// </summary>
		public double Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:STAR &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:STAR " + Format(this.start);
		}
	}
}
