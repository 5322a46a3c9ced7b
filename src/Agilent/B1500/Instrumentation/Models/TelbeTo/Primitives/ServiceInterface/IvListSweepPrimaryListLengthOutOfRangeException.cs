using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the primary sweep list of a list sweep has too few or too many values.
	/// </summary>
	public class IvListSweepPrimaryListLengthOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="length">Number of values the list has.</param>
		/// <param name="minimum">The smallest number of values allowed.</param>
		/// <param name="maximum">The largest number of values allowed.</param>
		public IvListSweepPrimaryListLengthOutOfRangeException(int length, int minimum, int maximum)
			: base("The primary sweep list has " + length + " values; it must have " + minimum +
				" to " + maximum + " values.")
		{
		}
	}
}
