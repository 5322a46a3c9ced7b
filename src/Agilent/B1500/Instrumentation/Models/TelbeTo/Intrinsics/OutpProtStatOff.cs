namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":OUTPut[c]:PROTection[:STATe] OFF": the channel's output stays on at its compliance.
	/// </summary>
	public class OutpProtStatOff : OutpProtStat
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutpProtStatOff"/> class.
		/// </summary>
		public OutpProtStatOff()
			: base("OFF")
		{
		}
	}
}
