namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:MODE SPE": speed-oriented (uses the threshold rate) automatic current ranging.
	/// </summary>
	public class SensCurrRangAutoModeSpe : SensCurrRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoModeSpe"/> class.
		/// </summary>
		public SensCurrRangAutoModeSpe()
			: base("SPE")
		{
		}
	}
}
