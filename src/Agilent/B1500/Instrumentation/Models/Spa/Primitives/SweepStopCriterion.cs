using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// The conditions that end a sweep before its last step. Instrument models share these
	/// instances, so their criteria compare equal.
	/// </summary>
	public class SweepStopCriterion
	{
		/// <summary>The sweep always runs to its last step.</summary>
		public static readonly IDescriptor None;

		/// <summary>The sweep stops at the first abnormal state of a channel (e.g. compliance).</summary>
		public static readonly IDescriptor StopAnyAbnormal;

		static SweepStopCriterion()
		{
			None = new Descriptor("NONE");
			StopAnyAbnormal = new Descriptor("STOP ANY ABNORMAL");
		}
	}
}
