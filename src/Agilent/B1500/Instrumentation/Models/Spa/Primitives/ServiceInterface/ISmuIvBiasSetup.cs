namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Voltage or current bias setup of an SMU.
	/// </summary>
	public interface ISmuIvBiasSetup
	{
		/// <summary>
		/// Gets the descriptor of the SMU.
		/// </summary>
		ISmuDescriptor SmuDscr { get; }

		/// <summary>
		/// Gets the effective bias, voltage or current.
		/// </summary>
		ISmuBiasSetup Bias { get; }

		/// <summary>
		/// Gets the current bias.
		/// </summary>
		ISmuIBiasSetup IBias { get; }

		/// <summary>
		/// Gets the voltage bias.
		/// </summary>
		ISmuVBiasSetup VBias { get; }
	}
}
