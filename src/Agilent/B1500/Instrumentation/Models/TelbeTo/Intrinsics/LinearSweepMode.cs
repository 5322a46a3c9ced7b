using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the linear sweep modes: the step between two sweep points is constant.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public class LinearSweepMode : SweepMode
	{
		/// <summary>
		/// Represents the linear single sweep (code 1).
		/// </summary>
		public static readonly LinearSweepMode Single;
		/// <summary>
		/// Represents the linear double sweep (code 3), a <see cref="LinearDoubleSweepMode"/>.
		/// </summary>
		public static readonly LinearSweepMode Double;

		static LinearSweepMode()
		{
			Single = new LinearSweepMode(1, SweepMode.SingleLocus);
			Double = new LinearDoubleSweepMode();
		}

		/// <summary>
		/// Initializes a new instance of the LinearSweepMode class.
		/// </summary>
		/// <param name="code">The code of the mode.</param>
		/// <param name="locus">The locus of the mode.</param>
		protected LinearSweepMode(int code, Dat.IDescriptor locus)
			: base(code, locus)
		{
		}
	}
}
