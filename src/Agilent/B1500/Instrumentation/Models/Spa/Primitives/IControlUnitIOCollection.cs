namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Collection of the control unit IOs of a setup context.
	/// </summary>
	public interface IControlUnitIOCollection
	{
		/// <summary>
		/// Gets the control unit IO at the specified index.
		/// </summary>
		IControlUnitIO this[int index] { get; }

		/// <summary>
		/// Adds a control unit IO.
		/// </summary>
		void Add(IControlUnitIO cuio);
	}
}
