namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:ACQuire:COUNt &lt;n&gt;": sets the trigger count of the channel's measurement (acquire).
	/// </summary>
	public class TrigAcqCoun : ChannelCommand
	{
		private int count = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigAcqCoun"/> class.
		/// </summary>
		public TrigAcqCoun()
		{
		}

		/// <summary>
		/// Gets or sets the count; 1 (the instrument's reset value) unless set.
		/// </summary>
		public int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":TRIG1:ACQ:COUN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":ACQ:COUN " + Format(this.count);
		}
	}
}
