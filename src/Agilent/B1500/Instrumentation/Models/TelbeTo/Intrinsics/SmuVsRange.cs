namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a voltage source range of an SMU: the largest magnitude it outputs and its setting resolution.
	/// </summary>
	/// <remarks>
	/// A range outputs up to 105 % of its nominal value, so the 2 V range covers 2.1 V. The four ranges are
	/// shared by the SMU models of the family; their resolutions are the five-and-a-half-digit programming
	/// resolutions of the voltage source (1 uV on the 200 mV range).
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuVsRange
	{
		/// <summary>
		/// Represents the 200 mV range: up to 0.21 V, resolution 1 uV.
		/// </summary>
		public static readonly SmuVsRange Vs200mVb1 = new SmuVsRange(0.21, 1e-6);
		/// <summary>
		/// Represents the 2 V range: up to 2.1 V, resolution 10 uV.
		/// </summary>
		public static readonly SmuVsRange Vs2Vb1 = new SmuVsRange(2.1, 10e-6);
		/// <summary>
		/// Represents the 20 V range: up to 21 V, resolution 100 uV.
		/// </summary>
		public static readonly SmuVsRange Vs20Vb1 = new SmuVsRange(21, 100e-6);
		/// <summary>
		/// Represents the 200 V range: up to 210 V, resolution 1 mV.
		/// </summary>
		public static readonly SmuVsRange Vs200Vb1 = new SmuVsRange(210, 1e-3);

		/// <summary>
		/// The largest magnitude of the range.
		/// </summary>
		private readonly double absMaxValue;
		/// <summary>
		/// The setting resolution of the range.
		/// </summary>
		private readonly double resolution;

		/// <summary>
		/// Initializes a new instance of the SmuVsRange class.
		/// </summary>
		/// <param name="absMaxValue">The largest magnitude the range outputs, in volts.</param>
		/// <param name="resolution">The setting resolution of the range, in volts.</param>
		private SmuVsRange(double absMaxValue, double resolution)
		{
			this.absMaxValue = absMaxValue;
			this.resolution = resolution;
		}

		/// <summary>
		/// Gets the largest magnitude the range outputs, in volts.
		/// </summary>
		public double AbsMaxValue
		{
			get
			{
				return this.absMaxValue;
			}
		}

		/// <summary>
		/// Gets the setting resolution of the range, in volts.
		/// </summary>
		public double Resolution
		{
			get
			{
				return this.resolution;
			}
		}
	}
}
