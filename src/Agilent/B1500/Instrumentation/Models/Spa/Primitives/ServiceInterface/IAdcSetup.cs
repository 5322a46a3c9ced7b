namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of the A/D converters used by the measurement.
	/// </summary>
	public interface IAdcSetup
	{
		/// <summary>
		/// Gets the setup of the high-speed A/D converter.
		/// </summary>
		IHsAdcSetup HsAdc { get; }

		/// <summary>
		/// Gets the setup of the high-resolution A/D converter.
		/// </summary>
		IHrAdcSetup HrAdc { get; }
	}
}
