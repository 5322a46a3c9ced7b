namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Translates the range names of the SMU monitor setups.
	/// </summary>
	public interface ISmuMonitorSetupTranslator
	{
		/// <summary>
		/// Looks up the voltage monitor range boundary by its name.
		/// </summary>
		DataModels.IDescriptor TranslateVmRange(string value);

		/// <summary>
		/// Looks up the current monitor range boundary by its name.
		/// </summary>
		DataModels.IDescriptor TranslateImRange(string value);
	}
}
