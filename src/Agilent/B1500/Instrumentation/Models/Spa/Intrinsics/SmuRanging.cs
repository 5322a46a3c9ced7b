using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
	/// <summary>
	/// Serves as the place for the descriptors that make up an SMU measurement ranging: its mode, its range
	/// boundary (voltage or current) and the rating of automatic ranging.
	/// </summary>
	/// <remarks>
	/// A measurement ranging is a mode together with a boundary: full automatic ranging has no boundary
	/// (<see cref="IBoundary.None"/> or <see cref="VBoundary.None"/>); limited automatic ranging uses the
	/// boundary as the lowest range; fixed ranging stays on the boundary range.
	/// Every descriptor is a singleton and compares by reference.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public abstract class SmuRanging
	{
		/// <summary>
		/// Serves as the place for the ranging modes.
		/// </summary>
		public abstract class Mode
		{
			/// <summary>
			/// Represents full automatic ranging.
			/// </summary>
			public static readonly Dat.IDescriptor Auto;
			/// <summary>
			/// Represents automatic ranging limited below by the boundary range.
			/// </summary>
			public static readonly Dat.IDescriptor LimitedAuto;
			/// <summary>
			/// Represents fixed ranging on the boundary range.
			/// </summary>
			public static readonly Dat.IDescriptor Fixed;
			/// <summary>
			/// Represents the set of the ranging modes.
			/// </summary>
			public static readonly Dat.IDescriptorSet Set;

			static Mode()
			{
				Dat.DescriptorSet ds = new Dat.DescriptorSet();
				ds.Add(Auto = new Dat.Descriptor("AUTO"));
				ds.Add(LimitedAuto = new Dat.Descriptor("LIMITED AUTO"));
				ds.Add(Fixed = new Dat.Descriptor("FIXED"));
				Set = ds;
			}
		}

		/// <summary>
		/// Serves as the place for the ratings of automatic ranging: how the range changes with the measured value.
		/// </summary>
		public abstract class IRating
		{
			/// <summary>
			/// Represents no rating, the rating of fixed ranging.
			/// </summary>
			public static readonly Dat.IDescriptor None;
			/// <summary>
			/// Represents the normal rating of automatic ranging.
			/// </summary>
			public static readonly Dat.IDescriptor Net;
			/// <summary>
			/// Represents the rating that favours resolution: the range goes up only when the value reaches the
			/// ceiling given by the rating coefficient.
			/// </summary>
			public static readonly Dat.IDescriptor Ceiling;
			/// <summary>
			/// Represents the rating that favours speed: the range goes up as soon as the value passes the
			/// threshold given by the rating coefficient.
			/// </summary>
			public static readonly Dat.IDescriptor Clipping;
			/// <summary>
			/// Represents the set of all the ratings, <see cref="None"/> included.
			/// </summary>
			public static readonly Dat.IDescriptorSet Set;
			/// <summary>
			/// Represents the set of the ratings a user chooses from: <see cref="Net"/>, <see cref="Ceiling"/> and
			/// <see cref="Clipping"/>.
			/// </summary>
			public static readonly Dat.IDescriptorSet Confines;

			static IRating()
			{
				Dat.DescriptorSet all = new Dat.DescriptorSet();
				Dat.DescriptorSet confines = new Dat.DescriptorSet();
				all.Add(None = new Dat.Descriptor("NONE"));
				all.Add(Net = new Dat.Descriptor("NORMAL"));
				all.Add(Ceiling = new Dat.Descriptor("RESOLUTION"));
				all.Add(Clipping = new Dat.Descriptor("SPEED"));
				confines.Add(Net);
				confines.Add(Ceiling);
				confines.Add(Clipping);
				Set = all;
				Confines = confines;
			}
		}

		/// <summary>
		/// Serves as the place for the voltage range boundaries.
		/// </summary>
		public abstract class VBoundary
		{
			/// <summary>
			/// Represents no boundary, the boundary of full automatic ranging; its name is empty.
			/// </summary>
			public static readonly Dat.IDescriptor None;
			/// <summary>
			/// Represents the 200 mV range.
			/// </summary>
			public static readonly Dat.IDescriptor V200mV;
			/// <summary>
			/// Represents the 2 V range.
			/// </summary>
			public static readonly Dat.IDescriptor V2V;
			/// <summary>
			/// Represents the 20 V range.
			/// </summary>
			public static readonly Dat.IDescriptor V20V;
			/// <summary>
			/// Represents the 200 V range.
			/// </summary>
			public static readonly Dat.IDescriptor V200V;
			/// <summary>
			/// Represents the set of the voltage boundaries, <see cref="None"/> included.
			/// </summary>
			public static readonly Dat.IDescriptorSet Set;

			static VBoundary()
			{
				Dat.DescriptorSet ds = new Dat.DescriptorSet();
				ds.Add(None = new Dat.Descriptor(string.Empty));
				ds.Add(V200mV = new Dat.Descriptor("200mV"));
				ds.Add(V2V = new Dat.Descriptor("2V"));
				ds.Add(V20V = new Dat.Descriptor("20V"));
				ds.Add(V200V = new Dat.Descriptor("200V"));
				Set = ds;
			}

			/// <summary>
			/// Finds the boundary which has a name identical to the specified one in the Set.
			/// </summary>
			/// <param name="value">The name of a boundary, for example "2V"; the comparison is ordinal and
			/// case-sensitive.</param>
			/// <returns>The boundary whose name is <paramref name="value"/>; <see langword="null"/> if not found.</returns>
			public static Dat.IDescriptor FindInSet(string value)
			{
				return SmuRanging.FindIn(Set, value);
			}
		}

		/// <summary>
		/// Serves as the place for the current range boundaries.
		/// </summary>
		public abstract class IBoundary
		{
			/// <summary>
			/// Represents no boundary, the boundary of full automatic ranging; its name is empty.
			/// </summary>
			public static readonly Dat.IDescriptor None;
			/// <summary>
			/// Represents the 10 nA range.
			/// </summary>
			public static readonly Dat.IDescriptor I10nA;
			/// <summary>
			/// Represents the 100 nA range.
			/// </summary>
			public static readonly Dat.IDescriptor I100nA;
			/// <summary>
			/// Represents the 1 uA range.
			/// </summary>
			public static readonly Dat.IDescriptor I1uA;
			/// <summary>
			/// Represents the 10 uA range.
			/// </summary>
			public static readonly Dat.IDescriptor I10uA;
			/// <summary>
			/// Represents the 100 uA range.
			/// </summary>
			public static readonly Dat.IDescriptor I100uA;
			/// <summary>
			/// Represents the 1 mA range.
			/// </summary>
			public static readonly Dat.IDescriptor I1mA;
			/// <summary>
			/// Represents the 10 mA range.
			/// </summary>
			public static readonly Dat.IDescriptor I10mA;
			/// <summary>
			/// Represents the 100 mA range.
			/// </summary>
			public static readonly Dat.IDescriptor I100mA;
			/// <summary>
			/// Represents the 1 A range.
			/// </summary>
			public static readonly Dat.IDescriptor I1A;
			/// <summary>
			/// Represents the 1.5 A range.
			/// </summary>
			public static readonly Dat.IDescriptor I1_5A;
			/// <summary>
			/// Represents the 3 A range.
			/// </summary>
			public static readonly Dat.IDescriptor I3A;
			/// <summary>
			/// Represents the set of the current boundaries, <see cref="None"/> included.
			/// </summary>
			public static readonly Dat.IDescriptorSet Set;

			static IBoundary()
			{
				Dat.DescriptorSet ds = new Dat.DescriptorSet();
				ds.Add(None = new Dat.Descriptor(string.Empty));
				ds.Add(I10nA = new Dat.Descriptor("10nA"));
				ds.Add(I100nA = new Dat.Descriptor("100nA"));
				ds.Add(I1uA = new Dat.Descriptor("1uA"));
				ds.Add(I10uA = new Dat.Descriptor("10uA"));
				ds.Add(I100uA = new Dat.Descriptor("100uA"));
				ds.Add(I1mA = new Dat.Descriptor("1mA"));
				ds.Add(I10mA = new Dat.Descriptor("10mA"));
				ds.Add(I100mA = new Dat.Descriptor("100mA"));
				ds.Add(I1A = new Dat.Descriptor("1A"));
				ds.Add(I1_5A = new Dat.Descriptor("1.5A"));
				ds.Add(I3A = new Dat.Descriptor("3A"));
				Set = ds;
			}

			/// <summary>
			/// Finds the boundary which has a name identical to the specified one in the Set.
			/// </summary>
			/// <param name="value">The name of a boundary, for example "1uA"; the comparison is ordinal and
			/// case-sensitive.</param>
			/// <returns>The boundary whose name is <paramref name="value"/>; <see langword="null"/> if not found.</returns>
			public static Dat.IDescriptor FindInSet(string value)
			{
				return SmuRanging.FindIn(Set, value);
			}
		}

		/// <summary>
		/// Finds the descriptor of the set whose name is the specified one.
		/// </summary>
		/// <param name="set">The set to search.</param>
		/// <param name="value">The name to look for; <see langword="null"/> matches nothing.</param>
		/// <returns>The descriptor found; <see langword="null"/> if not found.</returns>
		private static Dat.IDescriptor FindIn(Dat.IDescriptorSet set, string value)
		{
			for (int i = 0; i < set.Count; i++)
			{
				if (set[i].Name == value)
				{
					return set[i];
				}
			}
			return null;
		}
	}
}
