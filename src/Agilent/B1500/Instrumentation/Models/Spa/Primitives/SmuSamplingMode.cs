using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// The scales of the sampling times of a time-domain sampling measurement.
	/// </summary>
	public class SmuSamplingMode
	{
		/// <summary>The samples are taken at a constant interval.</summary>
		public static readonly IDescriptor Linear;

		/// <summary>The sampling modes.</summary>
		public static readonly IDescriptorSet Set;

		static SmuSamplingMode()
		{
			DescriptorSet set = new DescriptorSet();
			set.Add(Linear = new Descriptor("LINEAR"));
			Set = set;
		}
	}
}
