namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using QualifiedDouble = Agilent.B1500.DataModels.QualifiedDouble;

	/// <summary>
	/// Provides a general merit for a use in smu current source data types, simulating DCSU current sources.
	/// </summary>
	public abstract class SmuIsDataGenerator : SmuSourceDataGenerator
	{
		/// <summary>
		/// The current ranging state
		/// </summary>
		protected readonly SmuIsRanging ranging;

		/// <summary>
		/// Initializes a new instance of the SmuIsDataGenerator class.
		/// </summary>
		/// <param name="datumDscr">Datum dscr</param>
		/// <param name="traits">SMU traits</param>
		/// <param name="ranging">The initial ranging state of the SMU's current output.</param>
		public SmuIsDataGenerator (
			DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging)
			: base (datumDscr, traits)
		{
			this.ranging = Verify.NotNull (ranging);
		}

		/// <summary>
		/// Determines the value of current range at datum-resource mapping stage and creates the qualified data to join a data-dictionary.
		/// </summary>
		/// <param name="value">The value of current.</param>
		/// <returns>The value and the settable resolution of the value's current range.</returns>
		protected QualifiedDouble CreateIsValue (double value)
		{
			// The auto-ranging resolution is computed first as a fallback.
			double resolution = traits.CreateAutoRangingIsValue (value).Resolution;

			try
			{
				// The resolution of the configured range wins when that range accepts the value.
				resolution = traits.GetIsRange (ranging, value).Resolution;
			}
			catch (ArgumentOutOfRangeException)
			{
			}

			// Significant digits are unbounded; the value is kept as given, not rounded to the
			// resolution.
			return new QualifiedDouble (value, int.MaxValue, resolution, NormalState);
		}
	}
}
