namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	/// <summary>
	/// Represents a design for having a constant range, for SMU voltage resources.
	/// </summary>
	public abstract class SmuFixedVsRangePredicate : ISmuVsRangePredicate
	{
		/// <summary>
		/// Never null; Range returns this for any input.
		/// </summary>
		private readonly SmuVsRange range;

		/// <summary>
		/// Initializes a new instance of the SmuFixedVsRangePredicate class.
		/// </summary>
		/// <param name="range">A fixed range to represent the SMU's voltage ranging state.</param>
		protected SmuFixedVsRangePredicate (SmuVsRange range)
		{
			this.range = Verify.NotNull (range);
		}

		#region ISmuVsRangePredicate メンバ

		/// <summary>
		/// Gets one of constant voltage range according to the parameter.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>The fixed voltage range.</returns>
		public SmuVsRange Range (double value)
		{
			// The value is ignored, so even NaN or out-of-limit outputs give the same range.
			return range;
		}

		#endregion ISmuVsRangePredicate メンバ
	}
}
