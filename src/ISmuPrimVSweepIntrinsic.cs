using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This is the primary voltage sweep and mirrors ISmuPrimISweepIntrinsic, but it uses voltage
	/// rangings. Locus must come from Loci and Scale from Scales. Step counts points from Start to
	/// Stop. Read ComplianceLimit after setting Ranging and the sweep values.
	/// </summary>
	public interface ISmuPrimVSweepIntrinsic
	{
        /// <summary>
        /// Gets the sweep mode as argument-named.
        /// </summary>
        Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode Mode { get; }

		/// <summary>
		/// Gets or sets the locus of this sweep.
		/// </summary>
		IDescriptor Locus { get; set; }
		/// <summary>
		/// Gets the set of available domains of the property: Locus.
		/// </summary>
		IDescriptorSet Loci { get; }
		/// <summary>
		/// Gets or sets the scale of series that is adopted in the sweep.
		/// </summary>
		Series Scale { get; set; }
		/// <summary>
		/// Gets the set of available domains of the property: Scale.
		/// </summary>
		SeriesSet Scales { get; }
		/// <summary>
		/// Gets or sets the ranging (voltage limit ranging) actually practiced.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging Ranging { get; set; }
		/// <summary>
		/// Gets the set of rangings (voltage limit ranging) that is available originally for the SMU.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet Rangings { get; }
		/// <summary>
		/// Gets or sets the start value of the sweep.
		/// </summary>
		IQualifiedDouble Start { get; set; }
		/// <summary>
		/// Gets or sets the stop value of the sweep.
		/// </summary>
		IQualifiedDouble Stop { get; set; }
		/// <summary>
		/// Gets or sets the number of steps in the sweep.
		/// </summary>
		int Step { get; set; }
		/// <summary>
		/// Gets or sets the current limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }
		/// <summary>
		/// Gets or sets the power limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble PowerCompliance { get; set; }
		/// <summary>
		/// Gets the limit of the compliance under the current source and range setup.
		/// </summary>
		/// <exception cref="ICSetupContext.MissingException"></exception>
		/// <exception cref="System.ArgumentException">stub_of_ArgumentException</exception>
		/// <remarks>
		/// <code>double limit = 1e-3
		/// ... smuPrimV.Ranging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging.MyAlias;
		///        ... or
		/// limit = smuPrimV.Ranging.Traits.Current.Rated.Imax</code>
		/// </remarks>
		double ComplianceLimit { get; }
	}
}
