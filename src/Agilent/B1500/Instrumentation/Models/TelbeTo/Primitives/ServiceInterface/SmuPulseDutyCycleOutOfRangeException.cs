using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the pulse width leaves less off time in the period than the SMU needs.
	/// </summary>
	public class SmuPulseDutyCycleOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimumOffTime">The smallest off time (period minus width) allowed, in
		/// seconds.</param>
		public SmuPulseDutyCycleOutOfRangeException(double minimumOffTime)
			: base("The pulse width is too long for the period: period - width >= " +
				Format(minimumOffTime) + " s.")
		{
		}
	}
}
