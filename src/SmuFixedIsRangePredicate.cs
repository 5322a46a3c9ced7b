namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	/// <summary>
	/// Represents a design for having a constant range, for SMU current resources.
	/// </summary>
	public abstract class SmuFixedIsRangePredicate : ISmuIsRangePredicate
	{
		/// <summary>
		/// Never null; Range returns this for any input.
		/// </summary>
		private readonly SmuIsRange range;

		/// <summary>
		/// Initializes a new instance of the SmuFixedIsRangePredicate class.
		/// </summary>
		/// <param name="range">A fixed range to represent the SMU's current ranging state.</param>
		protected SmuFixedIsRangePredicate (SmuIsRange range)
		{
			this.range = Verify.NotNull (range);
		}

		#region ISmuIsRangePredicate メンバ

		/// <summary>
		/// Gets one of constant current range according to the parameter.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>The fixed current range.</returns>
		public SmuIsRange Range (double value)
		{
			// The value is ignored, so even NaN or out-of-limit outputs give the same range.
			return range;
		}

		#endregion ISmuIsRangePredicate メンバ
	}
}
