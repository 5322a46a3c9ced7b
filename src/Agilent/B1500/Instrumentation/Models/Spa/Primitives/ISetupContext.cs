namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Context a setup works in: the control units it writes to.
	/// </summary>
	public interface ISetupContext
	{
		/// <summary>
		/// Gets the IO of the first control unit.
		/// </summary>
		IControlUnitIO Cuio { get; }
	}
}
