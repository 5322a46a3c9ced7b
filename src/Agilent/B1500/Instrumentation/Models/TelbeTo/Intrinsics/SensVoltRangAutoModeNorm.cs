namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO:MODE NORM": normal automatic voltage ranging.
	/// </summary>
	public class SensVoltRangAutoModeNorm : SensVoltRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoModeNorm"/> class.
		/// </summary>
		public SensVoltRangAutoModeNorm()
			: base("NORM")
		{
		}
	}
}
