namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:LIST:CURRent &lt;level&gt;,&lt;level&gt;,...": sets the current levels of the channel's list sweep.
	/// </summary>
	public class SourListCurr : ChannelCommand
	{
		private double[] sources;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourListCurr"/> class.
		/// </summary>
		public SourListCurr()
		{
		}

		/// <summary>
		/// Gets or sets the list of output currents in A, in output order.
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
		/// Gets the message text, e.g. ":SOUR1:LIST:CURR &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":LIST:CURR " + FormatList(this.sources);
		}
	}
}
