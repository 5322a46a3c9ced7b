using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the steps of a linear synchronous sweep are finer than the source resolution.
	/// </summary>
	public class TooSmallStepWidthForSyncSweepException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public TooSmallStepWidthForSyncSweepException()
			: base("The step width of the synchronous sweep is smaller than the source resolution; use fewer steps or a wider span.")
		{
		}
	}
}
