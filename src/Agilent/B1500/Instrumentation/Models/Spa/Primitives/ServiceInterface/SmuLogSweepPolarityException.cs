namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when a logarithmic sweep has a zero end or ends of opposite signs.
	/// </summary>
	public class SmuLogSweepPolarityException : SetupException
	{
		/// <summary>
		/// Initializes the exception.
		/// </summary>
		public SmuLogSweepPolarityException()
			: base("A logarithmic sweep needs a start and a stop of the same sign, neither of them zero.")
		{
		}
	}
}
