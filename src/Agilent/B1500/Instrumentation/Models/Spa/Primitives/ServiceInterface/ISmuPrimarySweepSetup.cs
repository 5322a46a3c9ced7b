namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Primary sweep setup of an SMU.
	/// </summary>
	public interface ISmuPrimarySweepSetup
	{
		/// <summary>
		/// Gets the synchronous sweep that follows the primary sweep.
		/// </summary>
		ISmuSynchronousSweepSetup Synchronous { get; }

		/// <summary>
		/// Gets the descriptor of the SMU.
		/// </summary>
		ISmuDescriptor SmuDscr { get; }
	}
}
