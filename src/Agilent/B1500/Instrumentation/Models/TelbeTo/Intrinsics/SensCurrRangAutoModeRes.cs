namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:MODE RES": resolution-oriented (uses the threshold rate) automatic current ranging.
	/// </summary>
	public class SensCurrRangAutoModeRes : SensCurrRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoModeRes"/> class.
		/// </summary>
		public SensCurrRangAutoModeRes()
			: base("RES")
		{
		}
	}
}
