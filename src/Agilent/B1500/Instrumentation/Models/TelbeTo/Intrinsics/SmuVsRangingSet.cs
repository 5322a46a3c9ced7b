using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the set of the voltage source rangings an SMU offers.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class SmuVsRangingSet : Dat.DescriptorSet
	{
		/// <summary>
		/// Initializes a new instance of the SmuVsRangingSet class holding the specified rangings.
		/// </summary>
		/// <param name="rangings">The rangings, in the order the set lists them.</param>
		internal SmuVsRangingSet(params SmuVsRanging[] rangings)
		{
			foreach (SmuVsRanging ranging in rangings)
			{
				this.Add(ranging);
			}
		}

		/// <summary>
		/// Initializes a new instance of the SmuVsRangingSet class holding the items of another one.
		/// </summary>
		/// <param name="x">The set to copy.</param>
		private SmuVsRangingSet(SmuVsRangingSet x)
			: base(x)
		{
		}

		/// <summary>
		/// Creates a copy of this set; the rangings themselves are shared.
		/// </summary>
		/// <returns>A new set holding the same rangings.</returns>
		public override object Clone()
		{
			return new SmuVsRangingSet(this);
		}
	}
}
