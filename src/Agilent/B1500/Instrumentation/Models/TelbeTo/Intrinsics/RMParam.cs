namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the rating parameters of automatic measurement ranging: the ranging mode and its threshold rate.
	/// </summary>
	/// <remarks>
	/// A value type, so a copy of a setup holding one never shares it. A new value has the mode
	/// <see cref="Modes.Norm"/> and the rate 90 (%), the instrument's defaults. The rate is the threshold, in
	/// percent of the range, at which the range changes; the instrument uses it in the modes
	/// <see cref="Modes.Res"/> and <see cref="Modes.Spe"/> only.
	/// </remarks>
	public struct RMParam
	{
		/// <summary>
		/// The rate a new value has, in percent.
		/// </summary>
		private const int DefaultRate = 90;

		/// <summary>
		/// The automatic-ranging mode.
		/// </summary>
		private Modes mode;
		/// <summary>
		/// The rate less <see cref="DefaultRate"/>, so that the zero-initialized value has the default rate.
		/// </summary>
		private int rateOffset;

		/// <summary>
		/// Specifies the automatic-ranging modes of a measurement.
		/// </summary>
		public enum Modes
		{
			/// <summary>
			/// Normal automatic ranging.
			/// </summary>
			Norm = 0,
			/// <summary>
			/// Automatic ranging that favours resolution.
			/// </summary>
			Res = 1,
			/// <summary>
			/// Automatic ranging that favours speed.
			/// </summary>
			Spe = 2,
		}

		/// <summary>
		/// Gets or sets the automatic-ranging mode.
		/// </summary>
		public Modes Mode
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
		/// Gets or sets the threshold rate of the range change, in percent of the range.
		/// </summary>
		public int Rate
		{
			get
			{
				return DefaultRate + this.rateOffset;
			}
			set
			{
				this.rateOffset = value - DefaultRate;
			}
		}
	}
}
