namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Setup of several SPGU channels.
	/// </summary>
	public interface IMultiChannelSpguSetup
	{
		/// <summary>
		/// Gets the run control setup.
		/// </summary>
		ISpguRunControlSetup RunControl { get; }

		/// <summary>
		/// Gets the load impedance setup.
		/// </summary>
		IMultiChannelSpguLoadSetup Load { get; }

		/// <summary>
		/// Gets the pulse setup.
		/// </summary>
		IMultiChannelSpguPulseSetup Pulse { get; }

		/// <summary>
		/// Gets the arbitrary linear waveform setup.
		/// </summary>
		IMultiChannelSpguAlwgSetup Alwg { get; }

		/// <summary>
		/// Gets the output impedance setup.
		/// </summary>
		IMultiChannelSpguOutputImpedanceSetup OutputImpedance { get; }
	}
}
