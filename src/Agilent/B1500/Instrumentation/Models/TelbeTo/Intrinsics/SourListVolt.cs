namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:LIST:VOLTage &lt;level&gt;,&lt;level&gt;,...": sets the voltage levels of the channel's list sweep.
	/// </summary>
	public class SourListVolt : ChannelCommand
	{
		private double[] sources;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourListVolt"/> class.
		/// </summary>
		public SourListVolt()
		{
		}

		/// <summary>
		/// Gets or sets the list of output voltages in V, in output order.
		/// </summary>
		public double[] Sources
		{
			get
			{
				return this.sources;
			}
			set
			{
				this.sources = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:LIST:VOLT &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":LIST:VOLT " + FormatList(this.sources);
		}
	}
}
