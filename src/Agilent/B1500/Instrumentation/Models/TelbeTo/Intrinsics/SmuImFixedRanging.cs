using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a fixed current measurement ranging: the measurement stays on the boundary range and has no
	/// automatic-ranging rating.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuImFixedRanging : SmuImRanging
	{
		/// <summary>
		/// Initializes a new instance of the SmuImFixedRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging, the negated code of the source ranging of the range.</param>
		/// <param name="boundary">The range boundary.</param>
		/// <param name="boundaryValue">The range in amperes.</param>
		internal SmuImFixedRanging(string name, int integralValue, Dat.IDescriptor boundary, double boundaryValue)
			: base(name, integralValue, SmuRanging.Mode.Fixed, boundary, boundaryValue)
		{
		}
	}
}
