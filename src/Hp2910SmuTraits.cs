using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Specifies the traits of the SMU of the B2911A/B2912A/B2910BL/B2911B/B2912B models.
	/// </summary>
	/// <remarks>
	/// These models share the voltage ranges, the power envelope and the pulse timing of
	/// <see cref="HpSmuTraits"/>, and add the 10 nA current range; their current sources are programmed with
	/// six and a half digits (10 fA on the 10 nA range, 10 uA on the 3 A and 10 A ranges).
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class Hp2910SmuTraits : HpSmuTraits
	{
		/// <summary>
		/// The qualifier of these models.
		/// </summary>
		private static readonly Hp2910SmuQualifier qualifier = new Hp2910SmuQualifier();

		/// <summary>
		/// The DC current source ranges of these models, ascending.
		/// </summary>
		private static readonly IsPair[] hp2910IsRangeMap = new IsPair[] {
			new IsPair(SmuIsRanging.Is10nALimitedAuto, new SmuIsRange(10.5e-9, 10e-15)),
			new IsPair(SmuIsRanging.Is100nALimitedAuto, new SmuIsRange(105e-9, 100e-15)),
			new IsPair(SmuIsRanging.Is1uALimitedAuto, new SmuIsRange(1.05e-6, 1e-12)),
			new IsPair(SmuIsRanging.Is10uALimitedAuto, new SmuIsRange(10.5e-6, 10e-12)),
			new IsPair(SmuIsRanging.Is100uALimitedAuto, new SmuIsRange(105e-6, 100e-12)),
			new IsPair(SmuIsRanging.Is1mALimitedAuto, new SmuIsRange(1.05e-3, 1e-9)),
			new IsPair(SmuIsRanging.Is10mALimitedAuto, new SmuIsRange(10.5e-3, 10e-9)),
			new IsPair(SmuIsRanging.Is100mALimitedAuto, new SmuIsRange(105e-3, 100e-9)),
			new IsPair(SmuIsRanging.Is1ALimitedAuto, new SmuIsRange(1.05, 1e-6)),
			new IsPair(SmuIsRanging.Is1_5ALimitedAuto, new SmuIsRange(1.515, 1e-6)),
			new IsPair(SmuIsRanging.Is3ALimitedAuto, new SmuIsRange(3.03, 10e-6)), };

		/// <summary>
		/// The pulsed current source ranges of these models, ascending: the DC ranges and the 10 A range.
		/// </summary>
		private static readonly IsPair[] hp2910PulsedIsRangeMap = Append(hp2910IsRangeMap,
			new IsPair(SmuIsRanging.Is10ALimitedAuto, new SmuIsRange(10.5, 10e-6)));

		/// <summary>
		/// Initializes a new instance of the Hp2910SmuTraits class.
		/// </summary>
		public Hp2910SmuTraits()
			: base(hp2910IsRangeMap, hp2910PulsedIsRangeMap)
		{
		}

		/// <summary>
		/// Gets the qualifier of the SMU.
		/// </summary>
		public override SmuQualifier Qualifier
		{
			get
			{
				return qualifier;
			}
		}
	}
}
