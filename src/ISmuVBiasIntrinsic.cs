using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This is a voltage-source bias. Source is a voltage, and Compliance limits the current within
	/// the chosen ranging. ComplianceLimit depends on both Source and Ranging, so read it after
	/// setting them.
	/// </summary>
	public interface ISmuVBiasIntrinsic
	{
		/// <summary>
		/// Gets or sets the measure VsRanging (voltage limit ranging type).
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging Ranging { get; set; }
		/// <summary>
		/// Gets the set of available measure VsRangings.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet Rangings { get; }

		/// <summary>
		/// Gets or sets the Source as a qualified double.
		/// </summary>
		IQualifiedDouble Source { get; set; }
		/// <summary>
		/// Gets or sets the Compliance as a qualified double.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }

		/// <summary>
		/// Gets the limit of the compliance under the current source and range setup.
		/// </summary>
		/// <exception cref="ICSetupContext.MissingException"></exception>
		/// <exception cref="System.ArgumentException">stub_of_ArgumentException</exception>
		/// <remarks>
		/// <code>double limit = 1e-3
		/// ... smuV.Ranging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging.MyAlias;
		///        ... or
		/// limit = smuV.Ranging.Traits.Current.Rated.Imax</code>
		/// </remarks>
		double ComplianceLimit { get; }
	}
}
