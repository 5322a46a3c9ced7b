using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the voltage measurement range rating given to an SMU is not one of those it
	/// offers.
	/// </summary>
	public class SmuVmRangeRatingOutOfOptionsException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="unitName">Name of the SMU (its descriptor text).</param>
		/// <param name="value">The refused setting.</param>
		/// <param name="options">The settings allowed.</param>
		public SmuVmRangeRatingOutOfOptionsException(string unitName, IDescriptor value,
			IDescriptorSet options)
			: base("The voltage measurement range rating " + FormatOption(value) +
				" is not available for " + unitName + "; the options are: " +
				FormatOptions(options) + ".")
		{
		}
	}
}
