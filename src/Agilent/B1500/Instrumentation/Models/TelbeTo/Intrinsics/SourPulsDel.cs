namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:PULSe:DELay &lt;time&gt;": sets the delay from the transient trigger to the pulse.
	/// </summary>
	public class SourPulsDel : ChannelCommand
	{
		private double delay;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourPulsDel"/> class.
		/// </summary>
		public SourPulsDel()
		{
		}

		/// <summary>
		/// Gets or sets the pulse delay in s.
		/// </summary>
		public double Delay
		{
			get
			{
				return this.delay;
			}
			set
			{
				this.delay = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:PULS:DEL &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":PULS:DEL " + Format(this.delay);
		}
	}
}
