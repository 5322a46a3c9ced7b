namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Provides an array of parameter translators for SPAB15xx.
	/// </summary>
	public class DefaultParameterTranslatorSet : Spa.Primitives.IParameterTranslatorSet
	{
		// Properties
		/// <summary>
		/// Gets a translator object for PhysicalUnit.
		/// </summary>
		public Spa.Primitives.IUnitTranslator Unit
		{
			// Each access returns a new translator instance.
			get { return new UnitTranslator(); }
		}

		/// <summary>
		/// Gets a translator object for SmuMonitorSetup.
		/// </summary>
		public Spa.Primitives.ISmuMonitorSetupTranslator SmuMonitorSetup
		{
			get { return new SmuMonitorSetupTranslator(); }
		}
	}
}
