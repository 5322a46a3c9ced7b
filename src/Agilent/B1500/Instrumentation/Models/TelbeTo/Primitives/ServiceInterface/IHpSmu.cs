namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// A high-power SMU channel.
	/// </summary>
	public interface IHpSmu
	{
	}
}
