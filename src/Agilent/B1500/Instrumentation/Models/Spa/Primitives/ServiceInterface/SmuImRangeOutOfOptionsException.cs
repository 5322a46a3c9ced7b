using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the current measurement range given to an SMU is not one of those it offers.
	/// </summary>
	public class SmuImRangeOutOfOptionsException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="unitName">Name of the SMU (its descriptor text).</param>
		/// <param name="value">The refused setting.</param>
		/// <param name="options">The settings allowed.</param>
		public SmuImRangeOutOfOptionsException(string unitName, IDescriptor value,
			IDescriptorSet options)
			: base("The current measurement range " + FormatOption(value) +
				" is not available for " + unitName + "; the options are: " +
				FormatOptions(options) + ".")
		{
		}
	}
}
