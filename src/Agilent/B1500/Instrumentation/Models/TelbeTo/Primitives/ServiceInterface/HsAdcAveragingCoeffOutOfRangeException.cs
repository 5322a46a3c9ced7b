using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the averaging coefficient of the high-speed ADC is outside the range of its
	/// averaging mode.
	/// </summary>
	public class HsAdcAveragingCoeffOutOfRangeException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="mode">The averaging mode the range belongs to.</param>
		/// <param name="minimum">The smallest value allowed.</param>
		/// <param name="maximum">The largest value allowed.</param>
		public HsAdcAveragingCoeffOutOfRangeException(IDescriptor mode, int minimum, int maximum)
			: base("The high-speed ADC averaging coefficient is out of range for the " +
				FormatOption(mode) + " mode: " + minimum + " <= value <= " + maximum + ".")
		{
		}
	}
}
