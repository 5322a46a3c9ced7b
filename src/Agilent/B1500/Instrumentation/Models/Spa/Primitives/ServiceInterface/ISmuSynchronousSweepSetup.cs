namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Synchronous sweep setup of an SMU.
	/// </summary>
	public interface ISmuSynchronousSweepSetup
	{
	}
}
