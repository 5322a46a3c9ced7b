using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:SWEep:STAir SINGle|DOUBle": sets whether the channel's sweep runs one way or
	/// there and back, from the locus of a <see cref="SweepMode"/> (<see cref="SweepMode.DoubleLocus"/> gives DOUB).
	/// </summary>
	public class SourSweSta : ChannelCommand
	{
		private SweepMode mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourSweSta"/> class.
		/// </summary>
		public SourSweSta()
		{
		}

		/// <summary>
		/// Gets or sets the sweep mode whose locus is sent.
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
		/// Gets the message text, e.g. ":SOUR1:SWE:STA SING".
		/// </summary>
		/// <returns>The message.</returns>
		/// <exception cref="InvalidOperationException">No mode is set.</exception>
		public override string ToCommandString()
		{
			if (this.mode == null)
			{
				throw new InvalidOperationException("The command has no sweep mode.");
			}
			return ":SOUR" + this.Suffix + ":SWE:STA " + (SweepMode.DoubleLocus.Equals(this.mode.Locus) ? "DOUB" : "SING");
		}
	}
}
