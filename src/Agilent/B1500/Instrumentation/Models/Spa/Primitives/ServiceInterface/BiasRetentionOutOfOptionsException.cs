using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Thrown when the bias retention setting is not one of the allowed settings.
	/// </summary>
	public class BiasRetentionOutOfOptionsException : SetupException
	{
		/// <summary>
		/// Initializes the exception with the values its message reports.
		/// </summary>
		/// <param name="value">The refused setting.</param>
		/// <param name="options">The settings allowed.</param>
		public BiasRetentionOutOfOptionsException(IDescriptor value, IDescriptorSet options)
			: base("The bias retention setting " + FormatOption(value) +
				" is not one of the options: " + FormatOptions(options) + ".")
		{
		}
	}
}
