using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the instrument refuses an output because its interlock circuit is open.
	/// </summary>
	public class InterlockOpenException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="voltageLimit">The largest voltage magnitude allowed while the interlock is open,
		/// in volts.</param>
		public InterlockOpenException(double voltageLimit)
			: base("The interlock circuit is open: no output beyond |" + Format(voltageLimit) +
				"| V is allowed until it is closed.")
		{
		}
	}
}
