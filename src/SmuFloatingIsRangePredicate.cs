namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

	/// <summary>
	/// Represents a design for selecting a module's current range from its ranging state and the output value.
	/// </summary>
	public abstract class SmuFloatingIsRangePredicate : ISmuIsRangePredicate
	{
		/// <summary>
		/// Both fields are non-null and fixed at construction, so only the output value changes the
		/// result.
		/// </summary>
		private readonly SmuTraits traits;
		private readonly SmuIsRanging ranging;

		/// <summary>
		/// Confines the output value before the range is determined.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>The slightly-modified value according to <paramref name="value"/>.</returns>
		protected abstract double Confine (double value);

		/// <summary>
		/// Initializes a new instance of the SmuFloatingIsRangePredicate class.
		/// </summary>
		/// <param name="traits">The traits used in the simulation.</param>
		/// <param name="ranging">The setting value of <see cref="Intrinsics.SmuIsRanging">SmuIsRanging</see> to identify the range.</param>
		protected SmuFloatingIsRangePredicate (SmuTraits traits, SmuIsRanging ranging)
		{
			this.traits = Verify.NotNull (traits);
			this.ranging = Verify.NotNull (ranging);
		}

		#region ISmuIsRangePredicate メンバ

		/// <summary>
		/// Gets one of constant current range according to the parameter.
		/// </summary>
		/// <param name="value">The output of the source channel.</param>
		/// <returns>a SmuIsRange value to denote the previously determined range and the subsequent path of the channel</returns>
		public SmuIsRange Range (double value)
		{
			// The subclass adjusts the value first, so the range is picked for the confined value,
			// not the raw output.
			return traits.GetIsRange (ranging, Confine (value));
		}

		#endregion ISmuIsRangePredicate メンバ
	}
}
