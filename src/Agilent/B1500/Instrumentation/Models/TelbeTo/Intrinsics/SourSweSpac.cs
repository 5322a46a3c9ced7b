using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:SWEep:SPACing LINear|LOGarithmic": sets the spacing of the channel's staircase
	/// sweep from a <see cref="SweepMode"/> (a <see cref="LogSweepMode"/> gives LOG, any other LIN).
	/// </summary>
	public class SourSweSpac : ChannelCommand
	{
		private SweepMode mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourSweSpac"/> class.
		/// </summary>
		public SourSweSpac()
		{
		}

		/// <summary>
		/// Gets or sets the sweep mode whose spacing is sent.
		/// </summary>
		public SweepMode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SOUR1:SWE:SPAC LIN".
		/// </summary>
		/// <returns>The message.</returns>
		/// <exception cref="InvalidOperationException">No mode is set.</exception>
		public override string ToCommandString()
		{
			if (this.mode == null)
			{
				throw new InvalidOperationException("The command has no sweep mode.");
			}
			return ":SOUR" + this.Suffix + ":SWE:SPAC " + (this.mode is LogSweepMode ? "LOG" : "LIN");
		}
	}
}
