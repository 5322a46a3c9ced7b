namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:WAIT:OFFSet &lt;time&gt;": sets the offset of the measurement wait time.
	/// </summary>
	public class SensWaitOffs : ChannelCommand
	{
		private double offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="SensWaitOffs"/> class.
		/// </summary>
		public SensWaitOffs()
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
		/// Gets the message text, e.g. ":SENS1:WAIT:OFFS &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SENS" + this.Suffix + ":WAIT:OFFS " + Format(this.offset);
		}
	}
}
