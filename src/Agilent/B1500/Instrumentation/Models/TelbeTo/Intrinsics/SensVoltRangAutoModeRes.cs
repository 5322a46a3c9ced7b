namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO:MODE RES": resolution-oriented (uses the threshold rate) automatic voltage ranging.
	/// </summary>
	public class SensVoltRangAutoModeRes : SensVoltRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoModeRes"/> class.
		/// </summary>
		public SensVoltRangAutoModeRes()
			: base("RES")
		{
		}
	}
}
