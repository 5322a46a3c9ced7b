namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the source wait time coefficient is outside its range.
	/// </summary>
	public class WaitTimeSourceCoeffOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public WaitTimeSourceCoeffOutOfRangeException(double minimum, double maximum)
			: base("The source wait time coefficient is out of range: " + Format(minimum) +
				" <= value <= " + Format(maximum) + ".")
		{
		}
	}
}
