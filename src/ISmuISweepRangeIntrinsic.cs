using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// A current sweep range bound to one Smu, whose Traits set the limits. Inspect does not change
	/// this object. It returns a new intrinsic with the range and compliance adjusted for the given
	/// mode.
	/// </summary>
	public interface ISmuISweepRangeIntrinsic
	{
        /// <summary>
        /// The smu
        /// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.Smu Smu { get; set; }

        /// <summary>
        /// The smu traits
        /// </summary>
        Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuTraits Traits { get; }

		/// <summary>
		/// Gets or sets the ranging (current limit ranging) actually practiced.
		/// </summary>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging Ranging { get; set; }

		/// <summary>
		/// Gets or sets the start value of the sweep.
		/// </summary>
		IQualifiedDouble Start { get; set; }
		/// <summary>
		/// Gets or sets the stop value of the sweep.
		/// </summary>
		IQualifiedDouble Stop { get; set; }

		/// <summary>
		/// Gets or sets the current limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble Compliance { get; set; }
		/// <summary>
		/// Gets or sets the power limit that shall be applied to the one.
		/// </summary>
		IQualifiedDouble PowerCompliance { get; set; }
		/// <summary>
		/// Gets or sets the scale of series that is adopted in the sweep.
		/// </summary>
		Series Scale { get; set; }

		/// <summary>
		/// Gets the limit of the compliance under the current source and range setup.
		/// </summary>
		/// <exception cref="ICSetupContext.MissingException"></exception>
		/// <exception cref="System.ArgumentException">stub_of_ArgumentException</exception>
		/// <remarks>
		/// <code>double limit = 1e-3
		/// ... smuI.Ranging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuIsRanging.MyAlias;
		///        ... or
		/// limit = smuI.Ranging.Traits.Current.Rated.Imax</code>
		/// </remarks>
		double ComplianceLimit { get; }
		/// <summary>
		/// Gets or sets the new lead bias object.
		/// </summary>
		SmuIBiasIntrinsic CreateLeadBias();


		/// <summary>
		/// Checks the current settings whether the SMU has the capability to carry out the measurement in the given sweep mode. And simultaneously adjust the sweep range and the compliance so that they should be approved by the SMU. And also returns some information other than the sweep settings.
		/// </summary>
		/// <param name="mode">Specifies the sweep mode in which this sweep range is intended to be used.</param>
		/// <returns>Audit results in the form of a new SmuSweepRangeIntrinsic. The return value is intended to be used as an intrinsic corresponding to SmuSweepSetup.Sweep(int, ISmuSweepRangeIntrinsic) of the service interface layer.</returns>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuSweepRangeIntrinsic Inspect(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode mode);
		/// <summary>
		/// (In general, you don't need to use this method.
		/// Essentially, I want to avoid using it.
		/// You can also use Inspect(sweepMode).ToCommands() instead.
		/// )
		/// <para>
		/// Gets the command list that is needed at the occasion where the sweep range is applied as a sweep condition in the given sweep mode.
		/// </para>
		/// </summary>
		/// <param name="sweepMode">Sweep mode</param>
		/// <param name="step">
		/// The total number of points in the sweep.
		/// Applicable only to opModes:Quasi
		/// </param>
		/// <returns>command list</returns>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode sweepMode, int step);
		/// <summary>
		/// Gets the command list that is needed to carry out the measurement at the occasion where the residence of the sweep range is applied as a sourcing condition at the time of the measurement remained in the idle state.
		/// </summary>
		/// <param name="outputNumber">Forced output number.</param>
		/// <returns>Command List</returns>
		Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand[][] ToCommands(int outputNumber);
		/// <summary>
		/// Returns a copied object.
		/// </summary>
		/// <returns>New instance.</returns>
		/// <remarks>
		/// **Danger Zone** the scope of the copy is shallow.
		/// </remarks>
		object Clone();
	}
}
