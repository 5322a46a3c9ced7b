namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:DELay &lt;time&gt;": sets the delay from the trigger event to the channel's measurement (acquire).
	/// </summary>
	public class TrigAcqDel : ChannelCommand
	{
		private double delay;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqDel"/> class.
		/// </summary>
		public TrigAcqDel()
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
		/// Gets the message text, e.g. ":TRIG1:ACQ:DEL &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:DEL " + Format(this.delay);
		}
	}
}
