using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Intrinsics
{
	/// <summary>
	/// Represents a type of analog-to-digital converter a measurement uses.
	/// </summary>
	/// <remarks>
	/// The SMUs offer the high-speed converter only, so <see cref="Set"/> holds <see cref="HsAdc"/> alone.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class AdcType : Dat.Descriptor, IAdcType
	{
		/// <summary>
		/// Represents the high-speed analog-to-digital converter.
		/// </summary>
		public static readonly AdcType HsAdc;
		/// <summary>
		/// Represents the set of the converter types.
		/// </summary>
		public static readonly IAdcTypeSet Set;

		static AdcType()
		{
			AdcTypeSet set = new AdcTypeSet();
			set.Add(HsAdc = new AdcType("HSADC"));
			Set = set;
		}

		/// <summary>
		/// Initializes one of the converter types.
		/// </summary>
		/// <param name="name">The name of the converter type.</param>
		private AdcType(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Holds the converter types of <see cref="Set"/>.
		/// </summary>
		private sealed class AdcTypeSet : Dat.DescriptorSet, IAdcTypeSet
		{
			/// <summary>
			/// Initializes a new, empty instance of the AdcTypeSet class.
			/// </summary>
			public AdcTypeSet()
			{
			}

			/// <summary>
			/// Initializes a new instance of the AdcTypeSet class holding the items of another one.
			/// </summary>
			/// <param name="x">The set to copy.</param>
			private AdcTypeSet(AdcTypeSet x)
				: base(x)
			{
			}

			/// <summary>
			/// Creates a copy of this set; the converter types themselves are shared.
			/// </summary>
			/// <returns>A new set holding the same converter types.</returns>
			public override object Clone()
			{
				return new AdcTypeSet(this);
			}
		}
	}
}
