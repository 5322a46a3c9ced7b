/*
 * Exposes the two sweep stop criteria, None and StopAnyAbnormal, reusing the descriptor instances
 * defined in the Spa primitives. Set holds both criteria, and PowerCompliantSet holds only
 * StopAnyAbnormal. FindInSet resolves a criterion string against Set through DescriptorFinder.
 */
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	// <summary> 掃引相タームの途中で、掃引相を終了させる条件
	// </summary>
	public class SweepStopCriterion
	{
		public static readonly IDescriptor None;

		public static readonly IDescriptor StopAnyAbnormal;

		// <summary> 掃引相条件集合
		// </summary>
		public static readonly IDescriptorSet Set;

		/// <summary> パワーのチェックを行う掃引相の集合
		/// </summary>
		public static readonly IDescriptorSet PowerCompliantSet;

		// <summary> 静的コンストラクタ
		// </summary>
		static SweepStopCriterion()
		{
			DescriptorSet set = new DescriptorSet();
			// Each field is assigned while it is added, so Set and PowerCompliantSet hold the very
			// same instances. Set keeps the order None, then StopAnyAbnormal.
			set.Add(None = Spa.Primitives.SweepStopCriterion.None);
			set.Add(StopAnyAbnormal = Spa.Primitives.SweepStopCriterion.StopAnyAbnormal);
			Set = set;
			DescriptorSet plset = new DescriptorSet();
			// StopAnyAbnormal is the only member of the power-checking set, so None never triggers
			// a power check.
			plset.Add(StopAnyAbnormal);
			PowerCompliantSet = plset;
		}

		// <summary> 値で検索する
		// </summary>
		// <param name="value"> 掃引相条件文字列
		// </param>
		public static IDescriptor FindInSet(string value)
		{
			return DescriptorFinder.Find(value, Set);
		}
	}
}
