namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the pulse width is not shorter than the pulse period.
	/// </summary>
	public class SmuPulseWidthOverPeriodException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public SmuPulseWidthOverPeriodException()
			: base("The pulse width must be shorter than the pulse period.")
		{
		}
	}
}
