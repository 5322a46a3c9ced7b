namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a current source range of an SMU: the largest magnitude it outputs and its setting resolution.
	/// </summary>
	/// <remarks>
	/// A range outputs up to 105 % of its nominal value (1.01 times for the 1.5 A and 3 A ranges), so the
	/// 1 mA range covers 1.05 mA. The ranges and their resolutions differ by SMU model, so each model's
	/// traits create their own ranges.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuIsRange
	{
		/// <summary>
		/// The largest magnitude of the range.
		/// </summary>
		private readonly double absMaxValue;
		/// <summary>
		/// The setting resolution of the range.
		/// </summary>
		private readonly double resolution;

		/// <summary>
		/// Initializes a new instance of the SmuIsRange class.
		/// </summary>
		/// <param name="absMaxValue">The largest magnitude the range outputs, in amperes.</param>
		/// <param name="resolution">The setting resolution of the range, in amperes.</param>
		internal SmuIsRange(double absMaxValue, double resolution)
		{
			this.absMaxValue = absMaxValue;
			this.resolution = resolution;
		}

		/// <summary>
		/// Gets the largest magnitude the range outputs, in amperes.
		/// </summary>
		public double AbsMaxValue
		{
			get
			{
				return this.absMaxValue;
			}
		}

		/// <summary>
		/// Gets the setting resolution of the range, in amperes.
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
