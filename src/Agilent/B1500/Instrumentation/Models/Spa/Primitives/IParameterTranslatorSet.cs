namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Set of the parameter translators of an instrument model.
	/// </summary>
	public interface IParameterTranslatorSet
	{
		/// <summary>
		/// Gets the translator of the channel unit names.
		/// </summary>
		IUnitTranslator Unit { get; }

		/// <summary>
		/// Gets the translator of the SMU monitor setup elements.
		/// </summary>
		ISmuMonitorSetupTranslator SmuMonitorSetup { get; }
	}
}
