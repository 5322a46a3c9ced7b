using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This is a current-source bias. Source is a current, and Compliance limits the voltage within
	/// the chosen ranging. ComplianceLimit depends on both Source and Ranging, so read it after
	/// setting them.
	/// </summary>
	public interface ISmuIBiasIntrinsic
	{
		/// <summary>
		/// Get or set the measure IsRanging (current limit ranging type).
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging Ranging { get; set; }
		/// <summary>
		/// Get the available measure IsRanging (current limit ranging type) list.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRangingSet Rangings { get; }

		/// <summary>
		/// Get or set the Source as a qualified double.
		/// </summary>
		IQualifiedDouble Source { get; set; }
		/// <summary>
		/// Get or set the Compliance as a qualified double.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }
		/// <summary>
		/// Get the limit of the compliance under the current source and range setup.
		/// </summary>
		/// <exception cref="ICSetupContext.MissingException"></exception>
		/// <exception cref="System.ArgumentException">stub_of_ArgumentException</exception>
		/// <remarks>
		/// <code>double limit = 1e-3;
		/// ... smuI.Ranging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging.MyAlias;
		///        ... or
		/// limit = smuI.Ranging.Traits.Current.Rated.Imax</code>
		/// </remarks>
		double ComplianceLimit { get; }
	}
}
