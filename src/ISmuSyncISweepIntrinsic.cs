using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This is a current sweep that follows a primary sweep. Start and Stop are read-only because
	/// they come from the owner's sweep through Offset and Ratio, and they only have meaning once
	/// the sweep is attached to an owner.
	/// </summary>
	public interface ISmuSyncISweepIntrinsic
	{

		/// <summary>
		/// Gets or sets the ranging (current limit ranging) actually practiced.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging Ranging { get; set; }
		/// <summary>
		/// Gets the set of rangings (current limit ranging) that is available originally for the SMU.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRangingSet Rangings { get; }
		/// <summary>
		/// Gets or sets the offset value of the sweep.
		/// </summary>
		IQualifiedDouble Offset { get; set; }
		/// <summary>
		/// Gets or sets the ratio of the offset value of the sweep.
		/// </summary>
		IQualifiedDouble Ratio { get; set; }
		/// <summary>
		/// Gets the start value at the time of subordination with its owner.
		/// </summary>
		IQualifiedDouble Start { get; }
		/// <summary>
		/// Gets the stop value at the time of subordination with its owner.
		/// </summary>
		IQualifiedDouble Stop { get; }

		/// <summary>
		/// Gets or sets the current limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }
		/// <summary>
		/// Gets or sets the power limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble PowerCompliance { get; set; }
	}
}
