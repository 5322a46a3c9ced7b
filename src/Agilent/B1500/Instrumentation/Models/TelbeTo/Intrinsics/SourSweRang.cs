using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SOURce[c]:SWEep:RANGing BEST|AUTO|FIXed": sets how the channel's source range is chosen
	/// while it sweeps (<see cref="SweepRangingModes.Best"/>, <see cref="SweepRangingModes.Auto"/>,
	/// <see cref="SweepRangingModes.Fixed"/> and their aliases).
	/// </summary>
	public class SourSweRang : ChannelCommand
	{
		private SweepRangingModes mode;

		/// <summary>
		/// Initializes a new instance of the <see cref="SourSweRang"/> class; the mode is <see cref="SweepRangingModes.Best"/>.
		/// </summary>
		public SourSweRang()
		{
		}

		/// <summary>
		/// Gets or sets the ranging mode.
		/// </summary>
		public SweepRangingModes Mode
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
		/// Gets the message text, e.g. ":SOUR1:SWE:RANG BEST".
		/// </summary>
		/// <returns>The message.</returns>
		/// <exception cref="InvalidOperationException">The mode is none of the defined values.</exception>
		public override string ToCommandString()
		{
			string code;
			switch (this.mode)
			{
				case SweepRangingModes.Best:
					code = "BEST";
					break;
				case SweepRangingModes.Auto:
					code = "AUTO";
					break;
				case SweepRangingModes.Fixed:
					code = "FIX";
					break;
				default:
					throw new InvalidOperationException("Unknown sweep ranging mode: " + this.mode);
			}
			return ":SOUR" + this.Suffix + ":SWE:RANG " + code;
		}
	}
}
