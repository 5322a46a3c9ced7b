namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The message ":SENSe[c]:CURRent:RANGe:AUTO:MODE NORM": normal automatic current ranging.
	/// </summary>
	public class SensCurrRangAutoModeNorm : SensCurrRangAutoMode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SensCurrRangAutoModeNorm"/> class.
		/// </summary>
		public SensCurrRangAutoModeNorm()
			: base("NORM")
		{
		}
	}
}
