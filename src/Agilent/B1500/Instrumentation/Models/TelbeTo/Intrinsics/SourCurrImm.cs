namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent[:LEVel][:IMMediate] &lt;level&gt;": sets the current the channel outputs now.
	/// </summary>
	public class SourCurrImm : ChannelCommand
	{
		private double source;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrImm"/> class.
		/// </summary>
		public SourCurrImm()
		{
		}

		/// <summary>
		/// Gets or sets the output current in A.
		/// </summary>
		public double Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR " + Format(this.source);
		}
	}
}
