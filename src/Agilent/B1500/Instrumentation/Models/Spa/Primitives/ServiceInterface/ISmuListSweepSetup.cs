namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// List sweep setup of an SMU.
	/// </summary>
	public interface ISmuListSweepSetup
	{
		/// <summary>
		/// Gets the descriptor of the SMU.
		/// </summary>
		ISmuDescriptor SmuDscr { get; }
	}
}
