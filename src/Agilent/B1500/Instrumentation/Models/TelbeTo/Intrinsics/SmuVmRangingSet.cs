using System;
using System.Collections;

using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a set of voltage measurement rangings, such as the rangings an SMU offers; its indexer yields the
	/// rangings themselves.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	public sealed class SmuVmRangingSet : Dat.DescriptorSet, ISmuVmRangingSet
	{
		/// <summary>
		/// Initializes a new instance of the SmuVmRangingSet class holding the specified rangings.
		/// </summary>
		/// <param name="rangings">The rangings, in the order the set lists them.</param>
		internal SmuVmRangingSet(params SmuVmRanging[] rangings)
		{
			foreach (SmuVmRanging ranging in rangings)
			{
				this.Add(ranging);
			}
		}

		/// <summary>
		/// Initializes a new instance of the SmuVmRangingSet class holding the items of another one.
		/// </summary>
		/// <param name="x">The set to copy.</param>
		private SmuVmRangingSet(SmuVmRangingSet x)
			: base(x)
		{
		}

		/// <summary>
		/// Gets the ranging at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the ranging.</param>
		/// <returns>The ranging at <paramref name="index"/>.</returns>
		public new SmuVmRanging this[int index]
		{
			get
			{
				return (SmuVmRanging)base[index];
			}
		}

		/// <summary>
		/// Returns the ranging of this set that has the specified mode and boundary.
		/// </summary>
		/// <remarks>
		/// When no ranging of the mode has the boundary (full automatic ranging has none, and the boundary
		/// None names no range), the first ranging of the mode is returned, the one with the lowest range.
		/// </remarks>
		/// <param name="mode">The ranging mode, one of the modes of SmuRanging.Mode.Set.</param>
		/// <param name="boundary">The range boundary.</param>
		/// <returns>The ranging of this set that matches.</returns>
		/// <exception cref="ArgumentException">No ranging of this set has the mode.</exception>
		public SmuVmRanging Resolve(Dat.IDescriptor mode, Dat.IDescriptor boundary)
		{
			SmuVmRanging first = null;
			for (int i = 0; i < this.Count; i++)
			{
				SmuVmRanging ranging = this[i];
				if (!ranging.Mode.Equals(mode))
				{
					continue;
				}
				if (ranging.Boundary.Equals(boundary))
				{
					return ranging;
				}
				if (first == null)
				{
					first = ranging;
				}
			}
			if (first == null)
			{
				throw new ArgumentException("No ranging of the set has the mode " + mode + ".", "mode");
			}
			return first;
		}

		/// <summary>
		/// Returns an enumerator over the rangings, so that the set can be used in a foreach statement.
		/// </summary>
		/// <returns>An enumerator that yields the rangings in the order of the set.</returns>
		public IEnumerator GetEnumerator()
		{
			return this.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Creates a copy of this set; the rangings themselves are shared.
		/// </summary>
		/// <returns>A new set holding the same rangings.</returns>
		public override object Clone()
		{
			return new SmuVmRangingSet(this);
		}
	}
}
