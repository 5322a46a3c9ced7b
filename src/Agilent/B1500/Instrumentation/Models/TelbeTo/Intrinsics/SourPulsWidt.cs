namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:PULSe:WIDTh &lt;time&gt;": sets the pulse width of the channel.
	/// </summary>
	public class SourPulsWidt : ChannelCommand
	{
		private double width;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourPulsWidt"/> class.
		/// </summary>
		public SourPulsWidt()
		{
		}

		/// <summary>
		/// Gets or sets the pulse width in s.
		/// </summary>
		public double Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:PULS:WIDT &lt;value&gt;".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SOUR" + this.Suffix + ":PULS:WIDT " + Format(this.width);
		}
	}
}
