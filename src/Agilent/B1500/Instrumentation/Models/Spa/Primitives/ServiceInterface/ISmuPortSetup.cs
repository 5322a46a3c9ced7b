namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Output port setup of an SMU.
	/// </summary>
	public interface ISmuPortSetup
	{
		/// <summary>
		/// Gets the descriptor of the SMU.
		/// </summary>
		ISmuDescriptor SmuDscr { get; }
	}
}
