using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// A current list sweep. Sources holds the values, and SourcesRange gives the bounds the values
	/// must fit. CreateLeadBias returns a new bias object derived from this sweep.
	/// </summary>
	public interface ISmuIListSweepIntrinsic
	{

		/// <summary>
		/// Gets or sets the ranging (current limit ranging) actually practiced.
		/// </summary>
		/// <seealso cref="Rangings"/>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging Ranging { get; set; }
		/// <summary>
		/// Gets the set of rangings (current limit ranging) that is available originally for the SMU.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRangingSet Rangings { get; }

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
		SmuIBiasIntrinsic CreateLeadBias();
	}
}
