using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Resolves source value and resolution according to the SMU's range setting and the active source output.
	/// </summary>
	public class SmuIBiasDataGenerator : SmuIsDataGenerator
	{
		/// <summary>
		/// Caches the source.
		/// </summary>
		private readonly QualifiedDouble source;

		/// <summary>
		/// Initializes a new instance of the SmuIBiasDataGenerator class.
		/// </summary>
		/// <param name="datumDscr">Datum type specification.</param>
		/// <param name="traits">SMU model traits.</param>
		/// <param name="ranging">The initial ranging state</param>
		/// <param name="value">The active source output used by this SMU as a current bias source during the profiler's capture period.</param>
		public SmuIBiasDataGenerator (
			DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double value)
			: base (datumDscr, traits, ranging)
		{
			// Computed once at construction; Generate returns the same instance on every call.
			source = CreateIsValue (value);
		}

		/// <summary>
		/// Returns the cached source value.
		/// </summary>
		/// <returns>A QualifiedDouble</returns>
		public override IQualifiedDouble Generate ()
		{
			return source;
		}
	}
}
