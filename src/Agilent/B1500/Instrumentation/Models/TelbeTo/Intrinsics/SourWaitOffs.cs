namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:WAIT:OFFSet &lt;time&gt;": sets the offset of the source wait time.
	/// </summary>
	public class SourWaitOffs : ChannelCommand
	{
		private double offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourWaitOffs"/> class.
		/// </summary>
		public SourWaitOffs()
		{
		}

		/// <summary>
		/// Gets or sets the wait time offset in s.
		/// </summary>
		public double Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				this.offset = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:WAIT:OFFS &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":WAIT:OFFS " + Format(this.offset);
		}
	}
}
