using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// How the bias channels of a time-domain sampling step from base to peak: one after the other
	/// or all together.
	/// </summary>
	public class SamplingStepMode
	{
		/// <summary>The bias channels step one after the other.</summary>
		public static readonly IDescriptor Sequential;

		/// <summary>All bias channels step at the same sample.</summary>
		public static readonly IDescriptor Simultaneous;

		/// <summary>The step modes, in the order Sequential, Simultaneous.</summary>
		public static readonly IDescriptorSet Set;

		static SamplingStepMode()
		{
			DescriptorSet set = new DescriptorSet();
			set.Add(Sequential = new Descriptor("SEQUENTIAL"));
			set.Add(Simultaneous = new Descriptor("SIMULTANEOUS"));
			Set = set;
		}
	}
}
