namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of the high-speed A/D converter.
	/// </summary>
	public interface IHsAdcSetup
	{
		/// <summary>
		/// Gets the auto averaging setup.
		/// </summary>
		IHsAdcAutoAveragingSetup Auto { get; }

		/// <summary>
		/// Gets the manual averaging setup.
		/// </summary>
		IHsAdcManualAveragingSetup Manual { get; }

		/// <summary>
		/// Gets the power-line-cycle averaging setup.
		/// </summary>
		IHsAdcPlcAveragingSetup Plc { get; }

		/// <summary>
		/// Gets the time averaging setup.
		/// </summary>
		IHsAdcTimeAveragingSetup Time { get; }
	}
}
