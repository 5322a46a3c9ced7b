using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a fixed voltage measurement ranging: the measurement stays on the boundary range and has no
	/// automatic-ranging rating.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuVmFixedRanging : SmuVmRanging
	{
		/// <summary>
		/// Initializes a new instance of the SmuVmFixedRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging, the negated code of the source ranging of the range.</param>
		/// <param name="boundary">The range boundary.</param>
		/// <param name="boundaryValue">The range in volts.</param>
		internal SmuVmFixedRanging(string name, int integralValue, Dat.IDescriptor boundary, double boundaryValue)
			: base(name, integralValue, SmuRanging.Mode.Fixed, boundary, boundaryValue)
		{
		}
	}
}
