using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents an on/off setting (for example bias retention, wait-time state, filter and high-capacitance mode).
	/// </summary>
	/// <remarks>
	/// <see cref="On"/> and <see cref="Off"/> are the only instances, so a switch compares by reference.
	/// The names are "ON" and "OFF", the words the instrument's commands use.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class Switch : Dat.Descriptor
	{
		/// <summary>
		/// Represents the switch that is off.
		/// </summary>
		public static readonly Switch Off;
		/// <summary>
		/// Represents the switch that is on.
		/// </summary>
		public static readonly Switch On;
		/// <summary>
		/// Represents the set of switches, <see cref="Off"/> and <see cref="On"/>.
		/// </summary>
		public static readonly Collection Set;

		static Switch()
		{
			Collection set = new Collection();
			set.Add(Off = new Switch("OFF"));
			set.Add(On = new Switch("ON"));
			Set = set;
		}

		/// <summary>
		/// Initializes one of the two instances.
		/// </summary>
		/// <param name="name">The name of the switch.</param>
		private Switch(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Represents a set of switches; its indexer yields the switches themselves.
		/// </summary>
		/// <threadsafety static="true" instance="false"/>
		public sealed class Collection : Dat.DescriptorSet
		{
			/// <summary>
			/// Initializes a new, empty instance of the Collection class.
			/// </summary>
			internal Collection()
			{
			}

			/// <summary>
			/// Initializes a new instance of the Collection class holding the items of another one.
			/// </summary>
			/// <param name="x">The set to copy.</param>
			private Collection(Collection x)
				: base(x)
			{
			}

			/// <summary>
			/// Gets the switch at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index of the switch.</param>
			/// <returns>The switch at <paramref name="index"/>.</returns>
			public new Switch this[int index]
			{
				get
				{
					return (Switch)base[index];
				}
			}

			/// <summary>
			/// Creates a copy of this set; the switches themselves are shared.
			/// </summary>
			/// <returns>A new set holding the same switches.</returns>
			public override object Clone()
			{
				return new Collection(this);
			}
		}
	}
}
