namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":TRIGger[c]:TRANsient:COUNt &lt;n&gt;": sets the trigger count of the channel's source output (transient).
	/// </summary>
	public class TrigTranCoun : ChannelCommand
	{
		private int count = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="TrigTranCoun"/> class.
		/// </summary>
		public TrigTranCoun()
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
		/// Gets the message text, e.g. ":TRIG1:TRAN:COUN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":TRIG" + this.Suffix + ":TRAN:COUN " + Format(this.count);
		}
	}
}
