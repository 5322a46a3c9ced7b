namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:PROTection[:STATe] ON": the channel's output goes off when it reaches its compliance.
	/// </summary>
	public class OutpProtStatOn : OutpProtStat
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpProtStatOn"/> class.
		/// </summary>
		public OutpProtStatOn()
			: base("ON")
		{
		}
	}
}
