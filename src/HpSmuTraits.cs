using System;
using System.Collections.Generic;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Specifies the traits of the SMU of the B2901A/B2902A/B2901B/B2902B/B2901BL models: its ranges, its
	/// output limits and its pulse timing.
	/// </summary>
	/// <remarks>
	/// The voltage source ranges are 200 mV, 2 V, 20 V and 200 V (up to 210 V); the current source ranges are
	/// 100 nA to 3 A (up to 3.03 A) and, for pulses only, 10 A (up to 10.5 A), programmed with five and a half
	/// digits (1 pA on the 100 nA range). The output is limited by the power envelope of SmuTraits: 3.03 A up
	/// to 6 V, 1.515 A up to 21 V and 105 mA up to 210 V for DC; pulses reach 10.5 A up to 6 V and 1.515 A up
	/// to 200 V.
	/// Derived traits (<see cref="Hp2910SmuTraits"/>) pass their own current ranges to the protected constructor.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class HpSmuTraits : SmuTraits
	{
		#region Model data

		/// <summary>
		/// The qualifier of this model.
		/// </summary>
		private static readonly HpSmuQualifier qualifier = new HpSmuQualifier();

		/// <summary>
		/// The DC current source ranges of this model, ascending.
		/// </summary>
		private static readonly IsPair[] hpIsRangeMap = new IsPair[] {
			new IsPair(SmuIsRanging.Is100nALimitedAuto, new SmuIsRange(105e-9, 1e-12)),
			new IsPair(SmuIsRanging.Is1uALimitedAuto, new SmuIsRange(1.05e-6, 10e-12)),
			new IsPair(SmuIsRanging.Is10uALimitedAuto, new SmuIsRange(10.5e-6, 100e-12)),
			new IsPair(SmuIsRanging.Is100uALimitedAuto, new SmuIsRange(105e-6, 1e-9)),
			new IsPair(SmuIsRanging.Is1mALimitedAuto, new SmuIsRange(1.05e-3, 10e-9)),
			new IsPair(SmuIsRanging.Is10mALimitedAuto, new SmuIsRange(10.5e-3, 100e-9)),
			new IsPair(SmuIsRanging.Is100mALimitedAuto, new SmuIsRange(105e-3, 1e-6)),
			new IsPair(SmuIsRanging.Is1ALimitedAuto, new SmuIsRange(1.05, 10e-6)),
			new IsPair(SmuIsRanging.Is1_5ALimitedAuto, new SmuIsRange(1.515, 10e-6)),
			new IsPair(SmuIsRanging.Is3ALimitedAuto, new SmuIsRange(3.03, 100e-6)), };

		/// <summary>
		/// The pulsed current source ranges of this model, ascending: the DC ranges and the 10 A range.
		/// </summary>
		private static readonly IsPair[] hpPulsedIsRangeMap = Append(hpIsRangeMap,
			new IsPair(SmuIsRanging.Is10ALimitedAuto, new SmuIsRange(10.5, 100e-6)));

		#endregion

		#region Fields

		/// <summary>
		/// The DC current source ranges, ascending.
		/// </summary>
		private readonly IsPair[] isRangeMap;
		/// <summary>
		/// The pulsed current source ranges, ascending.
		/// </summary>
		private readonly IsPair[] pulsedIsRangeMap;
		/// <summary>
		/// The DC current source rangings.
		/// </summary>
		private readonly SmuIsRangingSet isRangings;
		/// <summary>
		/// The pulsed current source rangings.
		/// </summary>
		private readonly SmuIsRangingSet pulsedIsRangings;
		/// <summary>
		/// The voltage source rangings.
		/// </summary>
		private readonly SmuVsRangingSet vsRangings;
		/// <summary>
		/// The current measurement rangings.
		/// </summary>
		private readonly SmuImRangingSet imRangings;
		/// <summary>
		/// The voltage measurement rangings.
		/// </summary>
		private readonly SmuVmRangingSet vmRangings;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the HpSmuTraits class.
		/// </summary>
		public HpSmuTraits()
			: this(hpIsRangeMap, hpPulsedIsRangeMap)
		{
		}

		/// <summary>
		/// Initializes a new instance of the HpSmuTraits class with the specified current source ranges; the
		/// rangings follow from the ranges.
		/// </summary>
		/// <param name="isRangeMap">The DC current source ranges, ascending.</param>
		/// <param name="pulsedIsRangeMap">The pulsed current source ranges, ascending.</param>
		protected HpSmuTraits(IsPair[] isRangeMap, IsPair[] pulsedIsRangeMap)
		{
			this.isRangeMap = isRangeMap;
			this.pulsedIsRangeMap = pulsedIsRangeMap;
			this.isRangings = CreateIsRangings(isRangeMap);
			this.pulsedIsRangings = CreateIsRangings(pulsedIsRangeMap);
			this.vsRangings = new SmuVsRangingSet(
				SmuVsRanging.VsAuto,
				SmuVsRanging.Vs200mVLimitedAuto,
				SmuVsRanging.Vs2VLimitedAuto,
				SmuVsRanging.Vs20VLimitedAuto,
				SmuVsRanging.Vs200VLimitedAuto);
			this.imRangings = CreateImRangings(isRangeMap);
			this.vmRangings = CreateVmRangings();
		}

		#endregion

		#region Capabilities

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

		/// <summary>
		/// Gets a value telling that the SMU samples its output directly (time-domain sampling); it does.
		/// </summary>
		public override bool SupportingDirectSampling
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the current source rangings of DC output: automatic ranging and automatic ranging limited from
		/// each DC range up.
		/// </summary>
		public override SmuIsRangingSet IsRangings
		{
			get
			{
				return this.isRangings;
			}
		}

		/// <summary>
		/// Gets the current source rangings of pulsed output: those of DC output and the 10 A range.
		/// </summary>
		public override SmuIsRangingSet PulsedIsRangings
		{
			get
			{
				return this.pulsedIsRangings;
			}
		}

		/// <summary>
		/// Gets the voltage source rangings: automatic ranging and automatic ranging limited from each range up.
		/// </summary>
		public override SmuVsRangingSet VsRangings
		{
			get
			{
				return this.vsRangings;
			}
		}

		/// <summary>
		/// Gets the current measurement rangings: automatic, limited automatic and fixed on each DC range.
		/// </summary>
		public override SmuImRangingSet ImRangings
		{
			get
			{
				return this.imRangings;
			}
		}

		/// <summary>
		/// Gets the voltage measurement rangings: automatic, limited automatic and fixed on each range.
		/// </summary>
		public override SmuVmRangingSet VmRangings
		{
			get
			{
				return this.vmRangings;
			}
		}

		/// <summary>
		/// Gets the resolution of a power compliance, 1 mW.
		/// </summary>
		public override double PowerResolution
		{
			get
			{
				return 1e-3;
			}
		}

		/// <summary>
		/// Gets the largest voltage of a pulse whose base and peak have opposite polarities, 200 V.
		/// </summary>
		public override double MaxBipolarPulsedVs
		{
			get
			{
				return 200;
			}
		}

		/// <summary>
		/// Gets the pulse timing limits of the SMU.
		/// </summary>
		public override SmuPulseTimingTraits PulseTiming
		{
			get
			{
				return SmuPulseTimingTraits.VirtualSmu;
			}
		}

		#endregion

		#region Ranges

		/// <summary>
		/// Determines the current range that outputs a DC source value.
		/// </summary>
		/// <param name="ranging">The ranging, one of <see cref="IsRangings"/>.</param>
		/// <param name="source">The source value, in amperes.</param>
		/// <returns>The smallest range of the ranging that holds the value.</returns>
		/// <exception cref="ArgumentException"><paramref name="ranging"/> is not in <see cref="IsRangings"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">No range holds the value.</exception>
		public override SmuIsRange GetIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(this.isRangings, ranging, source, this.isRangeMap);
		}

		/// <summary>
		/// Determines the current range that outputs a pulsed source value.
		/// </summary>
		/// <param name="ranging">The ranging, one of <see cref="PulsedIsRangings"/>.</param>
		/// <param name="source">The source value (the larger of pulse base and peak), in amperes.</param>
		/// <returns>The smallest range of the ranging that holds the value.</returns>
		/// <exception cref="ArgumentException"><paramref name="ranging"/> is not in <see cref="PulsedIsRangings"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">No range holds the value.</exception>
		public override SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source)
		{
			return SearchIsRange(this.pulsedIsRangings, ranging, source, this.pulsedIsRangeMap);
		}

		/// <summary>
		/// Determines the voltage range that outputs a source value.
		/// </summary>
		/// <param name="ranging">The ranging, one of <see cref="VsRangings"/>.</param>
		/// <param name="source">The source value, in volts.</param>
		/// <returns>The smallest range of the ranging that holds the value.</returns>
		/// <exception cref="ArgumentException"><paramref name="ranging"/> is not in <see cref="VsRangings"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">No range holds the value.</exception>
		public override SmuVsRange GetVsRange(SmuVsRanging ranging, double source)
		{
			return SearchVsRange(this.vsRangings, ranging, source);
		}

		/// <summary>
		/// Returns the current measurement ranging fixed on the range that a DC current source value uses.
		/// </summary>
		/// <param name="source">The current source value, in amperes.</param>
		/// <returns>The fixed current measurement ranging.</returns>
		public override SmuImRanging GetImFixedRanging(double source)
		{
			return SearchImFixedRanging(this.isRangeMap, source);
		}

		/// <summary>
		/// Returns the voltage measurement ranging fixed on the range that a voltage source value uses.
		/// </summary>
		/// <param name="source">The voltage source value, in volts.</param>
		/// <returns>The fixed voltage measurement ranging.</returns>
		public override SmuVmRanging GetVmFixedRanging(double source)
		{
			return SearchVmFixedRanging(vsRangeMap, source);
		}

		#endregion

		#region Output limits

		/// <summary>
		/// Returns the largest voltage the SMU outputs with the specified current.
		/// </summary>
		/// <param name="isrc">The current, in amperes.</param>
		/// <returns>The largest voltage of the DC power envelope, in volts.</returns>
		public override double GetMaxVsFor(double isrc)
		{
			return SearchMaxVs(powerRanges, isrc);
		}

		/// <summary>
		/// Returns the largest current the SMU outputs at the specified voltage.
		/// </summary>
		/// <param name="vsrc">The voltage, in volts.</param>
		/// <returns>The largest current of the DC power envelope, in amperes.</returns>
		public override double GetMaxIsFor(double vsrc)
		{
			return SearchMaxIs(powerRanges, vsrc);
		}

		/// <summary>
		/// Returns the largest pulse base voltage with the specified current compliance.
		/// </summary>
		/// <param name="value">The current compliance, in amperes.</param>
		/// <returns>The largest base voltage, in volts.</returns>
		public override double GetMaxVPulseBaseForICompliance(double value)
		{
			return SearchMaxVs(vPulseBasePowerRanges, value);
		}

		/// <summary>
		/// Returns the largest pulse peak voltage with the specified current compliance.
		/// </summary>
		/// <param name="value">The current compliance, in amperes.</param>
		/// <returns>The largest peak voltage, in volts.</returns>
		public override double GetMaxVPulsePeakForICompliance(double value)
		{
			return SearchMaxVs(vPulsePeakPowerRanges, value);
		}

		/// <summary>
		/// Returns the largest pulse base current with the specified voltage compliance.
		/// </summary>
		/// <param name="value">The voltage compliance, in volts.</param>
		/// <returns>The largest base current, in amperes.</returns>
		public override double GetMaxIPulseBaseForVCompliance(double value)
		{
			return SearchMaxIs(iPulseBasePowerRanges, value);
		}

		/// <summary>
		/// Returns the largest pulse peak current with the specified voltage compliance.
		/// </summary>
		/// <param name="value">The voltage compliance, in volts.</param>
		/// <returns>The largest peak current, in amperes.</returns>
		public override double GetMaxIPulsePeakForVCompliance(double value)
		{
			return SearchMaxIs(iPulsePeakPowerRanges, value);
		}

		/// <summary>
		/// Returns the largest pulse base voltage with the specified pulse peak voltage; the base is limited by
		/// the base envelope alone, so the peak does not change it.
		/// </summary>
		/// <param name="value">The pulse peak voltage, in volts.</param>
		/// <returns>The largest base voltage, in volts.</returns>
		public override double GetMaxVPulseBaseForVPulsePeak(double value)
		{
			return SearchMaxVs(vPulseBasePowerRanges, 0);
		}

		/// <summary>
		/// Returns the largest pulse base current with the specified pulse peak current; the base is limited by
		/// the base envelope alone, so the peak does not change it.
		/// </summary>
		/// <param name="value">The pulse peak current, in amperes.</param>
		/// <returns>The largest base current, in amperes.</returns>
		public override double GetMaxIPulseBaseForIPulsePeak(double value)
		{
			return SearchMaxIs(iPulseBasePowerRanges, 0);
		}

		/// <summary>
		/// Returns the largest current compliance with the specified pulse base voltage.
		/// </summary>
		/// <param name="value">The pulse base voltage, in volts.</param>
		/// <returns>The largest current compliance, in amperes.</returns>
		public override double GetMaxIComplianceForVPulseBase(double value)
		{
			return SearchMaxIs(vPulseBasePowerRanges, value);
		}

		/// <summary>
		/// Returns the largest voltage compliance with the specified pulse base current.
		/// </summary>
		/// <param name="value">The pulse base current, in amperes.</param>
		/// <returns>The largest voltage compliance, in volts.</returns>
		public override double GetMaxVComplianceForIPulseBase(double value)
		{
			return SearchMaxVs(iPulseBasePowerRanges, value);
		}

		/// <summary>
		/// Returns the largest current compliance with the specified pulse peak voltage.
		/// </summary>
		/// <param name="value">The pulse peak voltage, in volts.</param>
		/// <returns>The largest current compliance, in amperes.</returns>
		public override double GetMaxIComplianceForVPulsePeak(double value)
		{
			return SearchMaxIs(vPulsePeakPowerRanges, value);
		}

		/// <summary>
		/// Returns the largest voltage compliance with the specified pulse peak current.
		/// </summary>
		/// <param name="value">The pulse peak current, in amperes.</param>
		/// <returns>The largest voltage compliance, in volts.</returns>
		public override double GetMaxVComplianceForIPulsePeak(double value)
		{
			return SearchMaxVs(iPulsePeakPowerRanges, value);
		}

		/// <summary>
		/// Returns the pulse timing that applies to a current pulse of the specified peak.
		/// </summary>
		/// <param name="value">The pulse peak current, in amperes.</param>
		/// <returns>NaN and the timing of the SMU when the peak is within the DC envelope; otherwise the largest DC
		/// current and the timing of high-power pulses.</returns>
		public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForIPulsePeak(double value)
		{
			return this.GetPulseTimingForCurrent(value);
		}

		/// <summary>
		/// Returns the pulse timing that applies to a voltage pulse with the specified current compliance.
		/// </summary>
		/// <param name="value">The current compliance, in amperes.</param>
		/// <returns>NaN and the timing of the SMU when the compliance is within the DC envelope; otherwise the
		/// largest DC current and the timing of high-power pulses.</returns>
		public override KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForICompliance(double value)
		{
			return this.GetPulseTimingForCurrent(value);
		}

		#endregion

		#region Values

		/// <summary>
		/// Creates a current source value qualified with the resolution of the range automatic ranging picks for it.
		/// </summary>
		/// <param name="value">The current, in amperes.</param>
		/// <returns>The qualified current.</returns>
		public override IQualifiedDouble CreateAutoRangingIsValue(double value)
		{
			return SetupIntrinsic.CreateQualifiedDouble(value, this.FindIsRange(this.isRangings, this.isRangeMap, value).Resolution);
		}

		/// <summary>
		/// Creates a pulsed current source value qualified with the resolution of the range automatic ranging picks for it.
		/// </summary>
		/// <param name="value">The current, in amperes.</param>
		/// <returns>The qualified current.</returns>
		public override IQualifiedDouble CreateAutoRangingPulsedIsValue(double value)
		{
			return SetupIntrinsic.CreateQualifiedDouble(value, this.FindIsRange(this.pulsedIsRangings, this.pulsedIsRangeMap, value).Resolution);
		}

		/// <summary>
		/// Creates a voltage source value qualified with the resolution of the range automatic ranging picks for it.
		/// </summary>
		/// <param name="value">The voltage, in volts.</param>
		/// <returns>The qualified voltage.</returns>
		public override IQualifiedDouble CreateAutoRangingVsValue(double value)
		{
			SmuVsRange range;
			try
			{
				range = this.GetVsRange(SmuVsRanging.VsAuto, value);
			}
			catch (ArgumentOutOfRangeException)
			{
				// A value beyond every range keeps the resolution of the largest range; the limit checks
				// of the setups reject it.
				range = vsRangeMap[vsRangeMap.Length - 1].Range;
			}
			return SetupIntrinsic.CreateQualifiedDouble(value, range.Resolution);
		}

		/// <summary>
		/// Returns typical current source values.
		/// </summary>
		/// <returns>New qualified currents from 0 to 1 A.</returns>
		public override IQualifiedDouble[] GetTypicalISources()
		{
			return this.CreateIsValues(false, 0, 1e-6, 10e-6, 100e-6, 1e-3, 10e-3, 100e-3, 1);
		}

		/// <summary>
		/// Returns typical voltage compliances of a current source.
		/// </summary>
		/// <returns>New qualified voltages from 0.1 V to 200 V.</returns>
		public override IQualifiedDouble[] GetTypicalVCompliances()
		{
			return this.CreateVsValues(0.1, 1, 2, 5, 10, 20, 100, 200);
		}

		/// <summary>
		/// Returns typical voltage source values.
		/// </summary>
		/// <returns>New qualified voltages from 0 to 200 V.</returns>
		public override IQualifiedDouble[] GetTypicalVSources()
		{
			return this.CreateVsValues(0, 0.1, 1, 2, 5, 10, 20, 100, 200);
		}

		/// <summary>
		/// Returns typical current compliances of a voltage source.
		/// </summary>
		/// <returns>New qualified currents from 1 uA to 1 A.</returns>
		public override IQualifiedDouble[] GetTypicalICompliances()
		{
			return this.CreateIsValues(false, 1e-6, 10e-6, 100e-6, 1e-3, 10e-3, 100e-3, 1);
		}

		/// <summary>
		/// Returns typical power compliances.
		/// </summary>
		/// <returns>New power compliances: "OFF" (0) and 0.1 W to 20 W.</returns>
		public override IQualifiedDouble[] GetTypicalPowerCompliances()
		{
			double[] values = new double[] { 0.1, 0.5, 1, 2, 5, 10, 20 };
			IQualifiedDouble[] result = new IQualifiedDouble[values.Length + 1];
			result[0] = CreatePowerComplianceOff();
			for (int i = 0; i < values.Length; i++)
			{
				result[i + 1] = SetupIntrinsic.CreateQualifiedDouble(values[i], this.PowerResolution);
			}
			return result;
		}

		/// <summary>
		/// Returns typical pulse base voltages.
		/// </summary>
		/// <returns>New qualified voltages from 0 to 10 V.</returns>
		public override IQualifiedDouble[] GetTypicalVPulseBases()
		{
			return this.CreateVsValues(0, 0.1, 1, 2, 5, 10);
		}

		/// <summary>
		/// Returns typical pulse peak voltages.
		/// </summary>
		/// <returns>New qualified voltages from 0.1 V to 200 V.</returns>
		public override IQualifiedDouble[] GetTypicalVPulsePeaks()
		{
			return this.CreateVsValues(0.1, 1, 2, 5, 10, 20, 100, 200);
		}

		/// <summary>
		/// Returns typical pulse base currents.
		/// </summary>
		/// <returns>New qualified currents from 0 to 100 mA.</returns>
		public override IQualifiedDouble[] GetTypicalIPulseBases()
		{
			return this.CreateIsValues(true, 0, 1e-6, 100e-6, 1e-3, 10e-3, 100e-3);
		}

		/// <summary>
		/// Returns typical pulse peak currents.
		/// </summary>
		/// <returns>New qualified currents from 1 mA to 10 A.</returns>
		public override IQualifiedDouble[] GetTypicalIPulsePeaks()
		{
			return this.CreateIsValues(true, 1e-3, 10e-3, 100e-3, 1, 1.5, 3, 10);
		}

		/// <summary>
		/// Returns typical current compliances of a voltage pulse.
		/// </summary>
		/// <returns>New qualified currents from 1 mA to 10 A.</returns>
		public override IQualifiedDouble[] GetTypicalPulsedICompliances()
		{
			return this.CreateIsValues(true, 1e-3, 10e-3, 100e-3, 1, 1.5, 3, 10);
		}

		/// <summary>
		/// Returns typical voltage compliances of a current pulse.
		/// </summary>
		/// <returns>New qualified voltages from 1 V to 200 V.</returns>
		public override IQualifiedDouble[] GetTypicalPulsedVCompliances()
		{
			return this.CreateVsValues(1, 2, 6, 10, 20, 100, 200);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Returns a copy of the map with one more entry at its end.
		/// </summary>
		/// <param name="map">The ranges, ascending.</param>
		/// <param name="last">The range above all of them.</param>
		/// <returns>A new map.</returns>
		protected static IsPair[] Append(IsPair[] map, IsPair last)
		{
			IsPair[] result = new IsPair[map.Length + 1];
			map.CopyTo(result, 0);
			result[map.Length] = last;
			return result;
		}

		/// <summary>
		/// Creates the current source rangings of the ranges: automatic ranging, then automatic ranging limited
		/// from each range up.
		/// </summary>
		/// <param name="map">The ranges, ascending.</param>
		/// <returns>A new set of rangings.</returns>
		private static SmuIsRangingSet CreateIsRangings(IsPair[] map)
		{
			SmuIsRanging[] rangings = new SmuIsRanging[map.Length + 1];
			rangings[0] = SmuIsRanging.IsAuto;
			for (int i = 0; i < map.Length; i++)
			{
				rangings[i + 1] = map[i].Ranging;
			}
			return new SmuIsRangingSet(rangings);
		}

		/// <summary>
		/// Creates the current measurement rangings of the ranges: automatic ranging, automatic ranging limited
		/// from each range up and ranging fixed on each range.
		/// </summary>
		/// <param name="map">The source ranges, ascending; a measurement ranging pairs with a source ranging of the
		/// same range, its integral value summing with the source's to zero.</param>
		/// <returns>A new set of rangings.</returns>
		private static SmuImRangingSet CreateImRangings(IsPair[] map)
		{
			List<SmuImRanging> limited = new List<SmuImRanging>();
			List<SmuImRanging> fixedOnes = new List<SmuImRanging>();
			foreach (SmuImRanging ranging in SmuImRanging.Set)
			{
				for (int i = 0; i < map.Length; i++)
				{
					int code = map[i].Ranging.IntegralValue;
					if (ranging.IntegralValue == code)
					{
						limited.Add(ranging);
					}
					else if (ranging.IntegralValue + code == 0)
					{
						fixedOnes.Add(ranging);
					}
				}
			}
			List<SmuImRanging> all = new List<SmuImRanging>();
			all.Add(SmuImRanging.ImAuto);
			all.AddRange(limited);
			all.AddRange(fixedOnes);
			return new SmuImRangingSet(all.ToArray());
		}

		/// <summary>
		/// Creates the voltage measurement rangings: all of them, the four voltage ranges being common to the
		/// SMUs of the family.
		/// </summary>
		/// <returns>A new set of rangings.</returns>
		private static SmuVmRangingSet CreateVmRangings()
		{
			List<SmuVmRanging> all = new List<SmuVmRanging>();
			foreach (SmuVmRanging ranging in SmuVmRanging.Set)
			{
				all.Add(ranging);
			}
			return new SmuVmRangingSet(all.ToArray());
		}

		/// <summary>
		/// Returns the range automatic ranging picks for a current, or the largest range for a current beyond
		/// every range.
		/// </summary>
		/// <param name="rangings">The rangings of the output.</param>
		/// <param name="map">The ranges of the output, ascending.</param>
		/// <param name="value">The current, in amperes.</param>
		/// <returns>The range.</returns>
		private SmuIsRange FindIsRange(SmuIsRangingSet rangings, IsPair[] map, double value)
		{
			try
			{
				return SearchIsRange(rangings, SmuIsRanging.IsAuto, value, map);
			}
			catch (ArgumentOutOfRangeException)
			{
				// The limit checks of the setups reject such a value; until then it keeps the resolution of
				// the largest range.
				return map[map.Length - 1].Range;
			}
		}

		/// <summary>
		/// Creates current values qualified for automatic ranging.
		/// </summary>
		/// <param name="pulsed"><see langword="true"/> to qualify with the pulsed ranges.</param>
		/// <param name="values">The currents, in amperes.</param>
		/// <returns>New qualified currents.</returns>
		private IQualifiedDouble[] CreateIsValues(bool pulsed, params double[] values)
		{
			IQualifiedDouble[] result = new IQualifiedDouble[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = pulsed ? this.CreateAutoRangingPulsedIsValue(values[i]) : this.CreateAutoRangingIsValue(values[i]);
			}
			return result;
		}

		/// <summary>
		/// Creates voltage values qualified for automatic ranging.
		/// </summary>
		/// <param name="values">The voltages, in volts.</param>
		/// <returns>New qualified voltages.</returns>
		private IQualifiedDouble[] CreateVsValues(params double[] values)
		{
			IQualifiedDouble[] result = new IQualifiedDouble[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = this.CreateAutoRangingVsValue(values[i]);
			}
			return result;
		}

		/// <summary>
		/// Returns the pulse timing of a pulse that carries the specified current.
		/// </summary>
		/// <param name="current">The current, in amperes.</param>
		/// <returns>NaN and the timing of the SMU within the DC envelope; beyond it the largest DC current and the
		/// timing of high-power pulses.</returns>
		private KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForCurrent(double current)
		{
			double limit = this.GetMaxIsFor(0);
			if (Math.Abs(current) > limit * 1.0000001)
			{
				return new KeyValuePair<double, SmuPulseTimingTraits>(limit, SmuPulseTimingTraits.HighPower);
			}
			return new KeyValuePair<double, SmuPulseTimingTraits>(double.NaN, this.PulseTiming);
		}

		#endregion
	}
}
