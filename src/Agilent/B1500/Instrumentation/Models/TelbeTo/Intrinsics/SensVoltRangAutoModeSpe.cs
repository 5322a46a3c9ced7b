namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:VOLTage:RANGe:AUTO:MODE SPE": speed-oriented (uses the threshold rate) automatic voltage ranging.
	/// </summary>
	public class SensVoltRangAutoModeSpe : SensVoltRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensVoltRangAutoModeSpe"/> class.
		/// </summary>
		public SensVoltRangAutoModeSpe()
			: base("SPE")
		{
		}
	}
}
