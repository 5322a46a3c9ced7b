using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the set of the current source rangings an SMU offers.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class SmuIsRangingSet : Dat.DescriptorSet
	{
		/// <summary>
		/// Initializes a new instance of the SmuIsRangingSet class holding the specified rangings.
		/// </summary>
		/// <param name="rangings">The rangings, in the order the set lists them.</param>
		internal SmuIsRangingSet(params SmuIsRanging[] rangings)
		{
			foreach (SmuIsRanging ranging in rangings)
			{
				this.Add(ranging);
			}
		}

		/// <summary>
		/// Initializes a new instance of the SmuIsRangingSet class holding the items of another one.
		/// </summary>
		/// <param name="x">The set to copy.</param>
		private SmuIsRangingSet(SmuIsRangingSet x)
			: base(x)
		{
		}

		/// <summary>
		/// Creates a copy of this set; the rangings themselves are shared.
		/// </summary>
		/// <returns>A new set holding the same rangings.</returns>
		public override object Clone()
		{
			return new SmuIsRangingSet(this);
		}
	}
}
