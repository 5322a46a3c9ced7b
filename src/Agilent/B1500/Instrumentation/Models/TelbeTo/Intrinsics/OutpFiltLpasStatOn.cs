namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:FILTer:LPASs[:STATe] ON": inserts the channel's output low-pass filter.
	/// </summary>
	public class OutpFiltLpasStatOn : OutpFiltLpasStat
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpFiltLpasStatOn"/> class.
		/// </summary>
		public OutpFiltLpasStatOn()
			: base("ON")
		{
		}
	}
}
