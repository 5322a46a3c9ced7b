namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:DELay &lt;time&gt;": sets the delay from the trigger event to the channel's source output (transient).
	/// </summary>
	public class TrigTranDel : ChannelCommand
	{
		private double delay;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranDel"/> class.
		/// </summary>
		public TrigTranDel()
		{
		}

		/// <summary>
		/// Gets or sets the delay in s.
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
		/// Gets the message text, e.g. ":TRIG1:TRAN:DEL &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:DEL " + Format(this.delay);
		}
	}
}
