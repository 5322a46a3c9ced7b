using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This is a voltage sweep that follows a primary sweep. Start and Stop are read-only and are
	/// derived from the owner through Offset and Ratio.
	/// </summary>
	public interface ISmuSyncVSweepIntrinsic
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
