using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the sweep stop condition is not one of the allowed settings.
	/// </summary>
	public class SmuSweepStopConditionOutOfOptionsException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="value">The refused setting.</param>
		/// <param name="options">The settings allowed.</param>
		public SmuSweepStopConditionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("The sweep stop condition " + FormatOption(value) +
				" is not one of the options: " + FormatOptions(options) + ".")
		{
		}
	}
}
