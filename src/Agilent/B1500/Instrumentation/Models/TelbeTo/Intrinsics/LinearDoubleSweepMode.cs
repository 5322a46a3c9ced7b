namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the linear double sweep mode; its only instance is <see cref="LinearSweepMode.Double"/>.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class LinearDoubleSweepMode : LinearSweepMode
	{
		/// <summary>
		/// Initializes the instance <see cref="LinearSweepMode.Double"/>.
		/// </summary>
		internal LinearDoubleSweepMode()
			: base(3, SweepMode.DoubleLocus)
		{
		}
	}
}
