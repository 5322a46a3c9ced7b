namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SYSTem:LFRequency 50|60": sets the power-line frequency the instrument integrates over.
	/// </summary>
	public class SystLfr : Command
	{
		private Frequencies frequency;

		/// <summary>
		/// Initializes a new instance of the <see cref="SystLfr"/> class; the frequency is <see cref="Frequencies.F50"/>.
		/// </summary>
		public SystLfr()
		{
			this.frequency = Frequencies.F50;
		}

		/// <summary>
		/// Gets or sets the power-line frequency.
		/// </summary>
		public Frequencies Frequency
		{
			get
			{
				return this.frequency;
			}
			set
			{
				this.frequency = value;
			}
		}

		/// <summary>
		/// Gets the message text, e.g. ":SYST:LFR 50".
		/// </summary>
		/// <returns>The message.</returns>
		public override string ToCommandString()
		{
			return ":SYST:LFR " + Format((int)this.frequency);
		}

		/// <summary>
		/// The power-line frequencies; the value of each member is the frequency in Hz.
		/// </summary>
		public enum Frequencies
		{
			/// <summary>
			/// 50 Hz.
			/// </summary>
			F50 = 50,

			/// <summary>
			/// 60 Hz.
			/// </summary>
			F60 = 60
		}
	}
}
