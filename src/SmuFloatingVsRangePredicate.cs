namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	/// <summary>
	/// Represents a design for selecting a module's voltage range from its ranging state and the output value.
	/// </summary>
	public abstract class SmuFloatingVsRangePredicate : ISmuVsRangePredicate
	{
		/// <summary>
		/// Both fields are non-null and fixed at construction, so only the output value changes the
		/// result.
		/// </summary>
		private readonly SmuTraits traits;
		private readonly SmuVsRanging ranging;

		/// <summary>
		/// Confines the output value before the range is determined.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>The slightly-modified value according to <paramref name="value"/>.</returns>
		protected abstract double Confine (double value);

		/// <summary>
		/// Initializes a new instance of the SmuFloatingVsRangePredicate class.
		/// </summary>
		/// <param name="traits">The traits used in the simulation.</param>
		/// <param name="ranging">The setting value of <see cref="Intrinsics.SmuVsRanging">SmuVsRanging</see> to identify the range.</param>
		protected SmuFloatingVsRangePredicate (SmuTraits traits, SmuVsRanging ranging)
		{
			this.traits = Verify.NotNull (traits);
			this.ranging = Verify.NotNull (ranging);
		}

		#region ISmuVsRangePredicate メンバ

		/// <summary>
		/// Gets one of constant voltage range according to the parameter.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>a SmuVsRange value to denote the previously determined range and the subsequent path of the channel</returns>
		public SmuVsRange Range (double value)
		{
			// The subclass adjusts the value first, so the range is picked for the confined value,
			// not the raw output.
			return traits.GetVsRange (ranging, Confine (value));
		}

		#endregion ISmuVsRangePredicate メンバ
	}
}
