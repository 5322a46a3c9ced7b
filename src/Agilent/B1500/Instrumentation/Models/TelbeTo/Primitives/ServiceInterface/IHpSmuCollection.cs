namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Collection of high-power SMU channels.
	/// </summary>
	public interface IHpSmuCollection
	{
		/// <summary>
		/// Gets the SMU at the specified index.
		/// </summary>
		IHpSmu this[int index] { get; }
	}
}
