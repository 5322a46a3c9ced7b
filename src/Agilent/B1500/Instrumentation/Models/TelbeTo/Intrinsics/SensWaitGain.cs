namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:WAIT:GAIN &lt;gain&gt;": sets the gain of the automatic measurement wait time.
	/// </summary>
	public class SensWaitGain : ChannelCommand
	{
		private double gain;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensWaitGain"/> class.
		/// </summary>
		public SensWaitGain()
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
		/// Gets the message text, e.g. ":SENS1:WAIT:GAIN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":WAIT:GAIN " + Format(this.gain);
		}
	}
}
