namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:ACQuire:DELay &lt;time&gt;": sets the delay from the arm event to the channel's measurement (acquire).
	/// </summary>
	public class ArmAcqDel : ChannelCommand
	{
		private double delay;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArmAcqDel"/> class.
		/// </summary>
		public ArmAcqDel()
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
		/// Gets the message text, e.g. ":ARM1:ACQ:DEL &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":ACQ:DEL " + Format(this.delay);
		}
	}
}
