using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// The states a semiconductor relay of the selector can be set to.
	/// </summary>
	public class SemiconductorRelayState
	{
		/// <summary>The relay keeps its power-on state.</summary>
		public static readonly IDescriptor Default;

		/// <summary>The relay states.</summary>
		public static readonly IDescriptorSet Set;

		static SemiconductorRelayState()
		{
			DescriptorSet set = new DescriptorSet();
			set.Add(Default = new Descriptor("DEFAULT"));
			Set = set;
		}
	}
}
