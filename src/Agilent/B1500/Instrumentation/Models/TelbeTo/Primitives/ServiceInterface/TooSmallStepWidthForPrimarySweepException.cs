using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the steps of a linear primary sweep are finer than the source resolution.
	/// </summary>
	public class TooSmallStepWidthForPrimarySweepException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public TooSmallStepWidthForPrimarySweepException()
			: base("The step width of the primary sweep is smaller than the source resolution; use fewer steps or a wider span.")
		{
		}
	}
}
