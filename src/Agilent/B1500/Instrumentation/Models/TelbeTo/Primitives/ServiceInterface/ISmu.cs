namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// An SMU channel of the instrument.
	/// </summary>
	public interface ISmu
	{
	}
}
