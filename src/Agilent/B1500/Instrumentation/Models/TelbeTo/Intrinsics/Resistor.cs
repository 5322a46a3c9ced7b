using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Serves as the place for the series resistor descriptors of a channel. The instrument has no series
	/// resistor, so the only value is <see cref="R0Ohm"/>.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	public abstract class Resistor
	{
		/// <summary>
		/// Represents no series resistor (0 ohm).
		/// </summary>
		public static readonly Dat.IDescriptor R0Ohm;

		/// <summary>
		/// Represents the set that holds <see cref="R0Ohm"/> only.
		/// </summary>
		public static readonly Dat.IDescriptorSet SetR0Ohm;

		static Resistor()
		{
			Dat.DescriptorSet set = new Dat.DescriptorSet();
			set.Add(R0Ohm = new Dat.Descriptor("0OHM"));
			SetR0Ohm = set;
		}
	}
}
