using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// The operation modes of an SMU output: voltage source or current source.
	/// </summary>
	public class SmuOpModes
	{
		/// <summary>The SMU forces a voltage.</summary>
		public static readonly IDescriptor VSourceMode;

		/// <summary>The SMU forces a current.</summary>
		public static readonly IDescriptor ISourceMode;

		/// <summary>The source modes, in the order VSourceMode, ISourceMode.</summary>
		public static readonly IDescriptorSet SourceModes;

		static SmuOpModes()
		{
			DescriptorSet set = new DescriptorSet();
			set.Add(VSourceMode = new Descriptor("V"));
			set.Add(ISourceMode = new Descriptor("I"));
			SourceModes = set;
		}
	}
}
