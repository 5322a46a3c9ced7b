namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":ABORt[:ALL] (@list)": aborts the transient and acquire actions of the listed channels.
	/// </summary>
	public class Abor : ChannelListCommand
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Abor"/> class.
		/// </summary>
		/// <param name="channels">The channels to abort, all of one frame.</param>
		public Abor(ChannelCollection channels)
			: base(channels)
		{
		}

		/// <summary>
		/// Gets the message text, e.g. ":ABOR (@1,2)".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":ABOR " + this.FormatChannels();
		}
	}
}
