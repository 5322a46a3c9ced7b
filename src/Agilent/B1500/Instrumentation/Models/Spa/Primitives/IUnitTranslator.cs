namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Translates the channel unit names of a setup into resource descriptors.
	/// </summary>
	public interface IUnitTranslator
	{
		/// <summary>
		/// Translates a channel unit name, such as "SMU1", into its resource descriptor.
		/// </summary>
		Generic.Primitives.ServiceInterface.ResourceDescriptor Translate(string unit);
	}
}
