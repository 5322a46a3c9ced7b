namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ARM[c]:ACQuire:COUNt &lt;n&gt;": sets the arm count of the channel's measurement (acquire).
	/// </summary>
	public class ArmAcqCoun : ChannelCommand
	{
		private int count;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArmAcqCoun"/> class.
		/// </summary>
		public ArmAcqCoun()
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
		/// Gets the message text, e.g. ":ARM1:ACQ:COUN &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ARM" + this.Suffix + ":ACQ:COUN " + Format(this.count);
		}
	}
}
