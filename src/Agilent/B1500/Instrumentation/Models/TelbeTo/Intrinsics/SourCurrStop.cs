namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:CURRent:STOP &lt;level&gt;": sets the stop current of the channel's sweep.
	/// </summary>
	public class SourCurrStop : ChannelCommand
	{
		private double stop;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourCurrStop"/> class.
		/// </summary>
		public SourCurrStop()
		{
		}

		/// <summary>
		/// Gets or sets the sweep stop current in A.
		/// </summary>
		public double Stop
		{
			get
			{
				return this.stop;
			}
			set
			{
				this.stop = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:CURR:STOP &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":CURR:STOP " + Format(this.stop);
		}
	}
}
