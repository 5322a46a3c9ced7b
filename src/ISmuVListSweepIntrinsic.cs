using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// A voltage list sweep. Each value in Sources must fit within SourcesRange. CreateLeadBias
	/// returns a new voltage bias derived from this sweep.
	/// </summary>
	public interface ISmuVListSweepIntrinsic
	{
		/// <summary>
		/// Gets or sets the ranging (voltage limit ranging) actually practiced.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging Ranging { get; set; }
		/// <summary>
		/// Gets the set of rangings (voltage limit ranging) that is available originally for the SMU.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet Rangings { get; }
		/// <summary>
		/// Gets or sets the Sources adopted.
		/// </summary>
		QualifiedDoubleTable Sources { get; set; }
		/// <summary>
		/// Gets the range of values vulnerable regardless of the argument.
		/// </summary>
		IQualifiedDoubleRange SourcesRange { get; }
		/// <summary>
		/// Gets or sets the current limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }
		/// <summary>
		/// Gets or sets the power limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble PowerCompliance { get; set; }
		/// <summary>
		/// Gets or sets the bias object.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuVBiasIntrinsic CreateLeadBias();
	}
}
