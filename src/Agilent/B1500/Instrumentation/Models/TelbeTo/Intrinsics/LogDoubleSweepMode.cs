namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the logarithmic double sweep mode; its only instance is <see cref="LogSweepMode.Double"/>.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class LogDoubleSweepMode : LogSweepMode
	{
		/// <summary>
		/// Initializes the instance <see cref="LogSweepMode.Double"/>.
		/// </summary>
		internal LogDoubleSweepMode()
			: base(4, SweepMode.DoubleLocus)
		{
		}
	}
}
