using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// The states of a channel's low terminal, <see cref="Grounded"/> or <see cref="Floating"/>, and the set of them.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public sealed class LowStateSwitch : Dat.Descriptor
	{
		/// <summary>
		/// The low terminal is connected to ground.
		/// </summary>
		public static readonly LowStateSwitch Grounded;

		/// <summary>
		/// The low terminal floats.
		/// </summary>
		public static readonly LowStateSwitch Floating;

		/// <summary>
		/// The set of the low terminal states.
		/// </summary>
		public static readonly Dat.IDescriptorSet Set;

		static LowStateSwitch()
		{
			Dat.DescriptorSet set = new Dat.DescriptorSet();
			set.Add(Grounded = new LowStateSwitch("GROUNDED"));
			set.Add(Floating = new LowStateSwitch("FLOATING"));
			Set = set;
		}

		private LowStateSwitch(string name)
			: base(name)
		{
		}
	}
}
