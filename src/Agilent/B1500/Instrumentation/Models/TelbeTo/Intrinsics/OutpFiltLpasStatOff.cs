namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:FILTer:LPASs[:STATe] OFF": removes the channel's output low-pass filter.
	/// </summary>
	public class OutpFiltLpasStatOff : OutpFiltLpasStat
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpFiltLpasStatOff"/> class.
		/// </summary>
		public OutpFiltLpasStatOff()
			: base("OFF")
		{
		}
	}
}
