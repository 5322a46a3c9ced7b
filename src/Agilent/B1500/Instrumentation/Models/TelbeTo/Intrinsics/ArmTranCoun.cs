namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:TRANsient:COUNt &lt;n&gt;": sets the arm count of the channel's source output (transient).
	/// </summary>
	public class ArmTranCoun : ChannelCommand
	{
		private int count;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArmTranCoun"/> class.
		/// </summary>
		public ArmTranCoun()
		{
		}

		/// <summary>
		/// Gets or sets the count.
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
		/// Gets the message text, e.g. ":ARM1:TRAN:COUN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":TRAN:COUN " + Format(this.count);
		}
	}
}
