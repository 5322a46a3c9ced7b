namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:TIMer &lt;time&gt;": sets the period of the timer triggering the channel's source output (transient).
	/// </summary>
	public class TrigTranTim : ChannelCommand
	{
		private double period;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranTim"/> class.
		/// </summary>
		public TrigTranTim()
		{
		}

		/// <summary>
		/// Gets or sets the timer period in s.
		/// </summary>
		public double Period
		{
			get
			{
				return this.period;
			}
			set
			{
				this.period = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:TRAN:TIM &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:TIM " + Format(this.period);
		}
	}
}
