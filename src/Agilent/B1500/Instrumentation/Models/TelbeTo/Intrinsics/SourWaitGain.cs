namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:WAIT:GAIN &lt;gain&gt;": sets the gain of the automatic source wait time.
	/// </summary>
	public class SourWaitGain : ChannelCommand
	{
		private double gain;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourWaitGain"/> class.
		/// </summary>
		public SourWaitGain()
		{
		}

		/// <summary>
		/// Gets or sets the gain applied to the initial wait time.
		/// </summary>
		public double Gain
		{
			get
			{
				return this.gain;
			}
			set
			{
				this.gain = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:WAIT:GAIN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":WAIT:GAIN " + Format(this.gain);
		}
	}
}
