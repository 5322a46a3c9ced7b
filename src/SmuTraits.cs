/*
 * SmuTraits is an abstract description of one SMU's capabilities: range sets, power envelopes,
 * pulse timing, typical values and compliance limits, all supplied by subclasses. The protected
 * helpers below give subclasses the shared lookups. They map a signed source value to a range
 * entry by scanning small tables ordered from the smallest range to the largest. They also convert
 * between source rangings and fixed measure rangings, and read maximum voltage or current from
 * voltage-sorted power tables.
 */
using System;
using System.Collections.Generic;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SmuTraits
    {
        public abstract SmuQualifier Qualifier { get; }
        public abstract bool SupportingDirectSampling { get; }

        public abstract SmuIsRangingSet IsRangings { get; }
        public abstract SmuIsRangingSet PulsedIsRangings { get; }
        public abstract SmuVsRangingSet VsRangings { get; }
        public abstract SmuImRangingSet ImRangings { get; }
        public abstract SmuVmRangingSet VmRangings { get; }
        public abstract double PowerResolution { get; }
        public abstract double MaxBipolarPulsedVs { get; }

        public abstract SmuPulseTimingTraits PulseTiming { get; }

        public abstract SmuIsRange GetIsRange(SmuIsRanging ranging, double source);
        public abstract SmuIsRange GetPulsedIsRange(SmuIsRanging ranging, double source);
        public abstract SmuVsRange GetVsRange(SmuVsRanging ranging, double source);
        public abstract double GetMaxVsFor(double isrc);
        public abstract double GetMaxIsFor(double vsrc);
        public abstract double GetMaxVPulseBaseForICompliance(double value);
        public abstract double GetMaxVPulsePeakForICompliance(double value);
        public abstract double GetMaxIPulseBaseForVCompliance(double value);
        public abstract double GetMaxIPulsePeakForVCompliance(double value);
        public abstract double GetMaxVPulseBaseForVPulsePeak(double value);
        public abstract double GetMaxIPulseBaseForIPulsePeak(double value);
        public abstract double GetMaxIComplianceForVPulseBase(double value);
        public abstract double GetMaxVComplianceForIPulseBase(double value);
        public abstract double GetMaxIComplianceForVPulsePeak(double value);
        public abstract double GetMaxVComplianceForIPulsePeak(double value);

        public abstract KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForIPulsePeak(double value);
        public abstract KeyValuePair<double, SmuPulseTimingTraits> GetPulseTimingForICompliance(double value);

        public abstract IQualifiedDouble CreateAutoRangingIsValue(double value);
        public abstract IQualifiedDouble CreateAutoRangingPulsedIsValue(double value);
        public abstract IQualifiedDouble CreateAutoRangingVsValue(double value);

        public abstract IQualifiedDouble[] GetTypicalISources();
        public abstract IQualifiedDouble[] GetTypicalVCompliances();

        public abstract IQualifiedDouble[] GetTypicalVSources();
        public abstract IQualifiedDouble[] GetTypicalICompliances();


        public abstract IQualifiedDouble[] GetTypicalPowerCompliances();

        public abstract IQualifiedDouble[] GetTypicalVPulseBases();
        public abstract IQualifiedDouble[] GetTypicalVPulsePeaks();
        public abstract IQualifiedDouble[] GetTypicalIPulseBases();
        public abstract IQualifiedDouble[] GetTypicalIPulsePeaks();

        public abstract IQualifiedDouble[] GetTypicalPulsedICompliances();
        public abstract IQualifiedDouble[] GetTypicalPulsedVCompliances();
        
        public abstract SmuImRanging GetImFixedRanging(double source);
        public abstract SmuVmRanging GetVmFixedRanging(double source);
        
        /// <summary>
        /// Picks the smallest entry of the map whose AbsMaxValue covers |source|, falling back to
        /// the last entry when nothing covers it, so an over-range value still yields a ranging.
        /// The map must therefore be ordered from small to large ranges.
        /// </summary>
        protected SmuImRanging SearchImFixedRanging(IsPair[] isRangeMap, double source)
        {
            source = Math.Abs(source);
            int index = isRangeMap.Length -1;

            for (int i = 0; i < isRangeMap.Length; i++)
            {
                if (source <= isRangeMap[i].Range.AbsMaxValue)
                {
                    index = i;
                    break;
                }
            }

            // The chosen source ranging becomes the measure ranging whose IntegralValue is its
            // negation.
            return IsRangingToImFixedRanging(isRangeMap[index].Ranging);
        }
        
        /// <summary>
        /// Same first-fit search as SearchImFixedRanging, over a voltage map, with the last entry
        /// as the fallback for oversized values.
        /// </summary>
        protected SmuVmRanging SearchVmFixedRanging(VsPair[] vsRangeMap, double source)
        {
            source = Math.Abs(source);
            int index = vsRangeMap.Length - 1;

            for (int i = 0; i < vsRangeMap.Length; i++)
            {
                if (source <= vsRangeMap[i].Range.AbsMaxValue)
                {
                    index = i;
                    break;
                }
            }

            return VsRangingToVmFixedRanging(vsRangeMap[index].Ranging);
        }

        /// <summary>
        /// Resolves a current range: start at the requested ranging, or at the smallest map entry
        /// in the set when auto is requested, then move upward until the value fits.
        /// </summary>
        protected static SmuIsRange SearchIsRange(SmuIsRangingSet rangings, SmuIsRanging ranging, double source, IsPair[] isRangeMap)
        {
            Verify.ContainedIn(rangings, ranging);

            // Sign is dropped so negative and positive sources of equal magnitude choose the same
            // range.
            source = Math.Abs(source);

            int doubleIndex = ranging.Equals(SmuIsRanging.IsAuto)
                ? MinIndexOf(rangings, isRangeMap)
                : IndexOf(ranging, isRangeMap);

            // A range with maximum M and resolution r accepts any |source| < M + r. A value a
            // little above full scale, within one resolution step, therefore still counts as
            // fitting rather than forcing the next range.
            if (source < isRangeMap[doubleIndex].Range.AbsMaxValue + isRangeMap[doubleIndex].Range.Resolution)
            {
                return isRangeMap[doubleIndex].Range;
            }

            // The scan starts at the starting index and only climbs. It skips rangings missing
            // from the set, so a limited ranging never yields a range below its own.
            for (int i = doubleIndex; i < isRangeMap.Length; i++)
            {
                if (source < isRangeMap[i].Range.AbsMaxValue + isRangeMap[i].Range.Resolution && rangings.IndexOf(isRangeMap[i].Ranging) >= 0)
                {
                    return isRangeMap[i].Range;
                }
            }

            // Reached when even the largest allowed range cannot hold the value.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Voltage counterpart of SearchIsRange, but it always uses the static vsRangeMap. Its
        /// bound is inclusive (|source| &lt;= AbsMaxValue) with no resolution margin.
        /// </summary>
        protected static SmuVsRange SearchVsRange(SmuVsRangingSet rangings, SmuVsRanging ranging, double source)
        {
            Verify.ContainedIn(rangings, ranging);

            source = Math.Abs(source);

            int doubleIndex = ranging.Equals(SmuVsRanging.VsAuto)
                ? MinIndexOf(rangings)
                : IndexOf(ranging);

            if (source <= vsRangeMap[doubleIndex].Range.AbsMaxValue)
            {
                return vsRangeMap[doubleIndex].Range;
            }

            for (int i = doubleIndex; i < vsRangeMap.Length; i++)
            {
                // Equivalent to AbsMaxValue >= source for ordinary numbers.
                if (!(vsRangeMap[i].Range.AbsMaxValue < source) && rangings.IndexOf(vsRangeMap[i].Ranging) >= 0)
                {
                    return vsRangeMap[i].Range;
                }
            }

            throw new ArgumentOutOfRangeException();
        }
        
        
        /// <summary>
        /// Walks the table from the highest-voltage entry downward and returns the voltage of the
        /// first entry whose current still covers |isrc|. The factor 1.0000001 tolerates rounding
        /// at the boundary. With powerRanges, isrc 1.0 fails 210 V (0.105 A) and matches 21 V
        /// (1.515 A), returning 21. isrc 3.03 returns 6, and isrc 4 throws.
        /// </summary>
        protected static double SearchMaxVs(PowerRange[] sortedByVoltage, double isrc)
        {
            isrc = Math.Abs(isrc);
            int last = sortedByVoltage.Length;
            while (last > 0)
            {
                if (isrc <= sortedByVoltage[--last].Current * 1.0000001)
                {
                    return sortedByVoltage[last].Voltage;
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Walks upward from the lowest voltage and returns the current of the first entry whose
        /// voltage covers |vsrc|, with the same relative tolerance. With powerRanges, vsrc 10 skips
        /// 6 V and returns 1.515, and vsrc 300 exceeds 210 V and throws.
        /// </summary>
        protected static double SearchMaxIs(PowerRange[] sortedByVoltage, double vsrc)
        {
            vsrc = Math.Abs(vsrc);

            for (int i = 0; i < sortedByVoltage.Length; i++)
            {
                if (vsrc <= sortedByVoltage[i].Voltage * 1.0000001)
                {
                    return sortedByVoltage[i].Current;
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Builds the qualified value that carries the alias "OFF", used to represent a disabled
        /// power compliance.
        /// </summary>
        protected static IQualifiedDouble CreatePowerComplianceOff()
        {
            return new QualifiedDoubleWithAlias(0, int.MaxValue, 0, new ValidValidityQualifier(), "OFF");
        }

        /// <summary>
        /// Ordered from the smallest range to the largest, which the first-fit and upward scans in
        /// SearchVsRange and SearchVmFixedRanging depend on.
        /// </summary>
        static readonly protected VsPair[] vsRangeMap = new[] {
        new VsPair(SmuVsRanging.Vs200mVLimitedAuto, SmuVsRange.Vs200mVb1),
        new VsPair(SmuVsRanging.Vs2VLimitedAuto, SmuVsRange.Vs2Vb1),
        new VsPair(SmuVsRanging.Vs20VLimitedAuto, SmuVsRange.Vs20Vb1),
        new VsPair(SmuVsRanging.Vs200VLimitedAuto, SmuVsRange.Vs200Vb1), };
        /// <summary>
        /// Each entry pairs a voltage bound with the current allowed up to it. Entries must stay
        /// sorted by ascending voltage for SearchMaxVs and SearchMaxIs to return the right step.
        /// </summary>
        static readonly protected PowerRange[] powerRanges = new[]{
            new PowerRange(6, 3.03),
            new PowerRange(21, 1.515), 
            new PowerRange(210,0.105)};
        /// <summary>
        /// Base-level pulse envelope. Its low-voltage step allows 10.5 where the DC table allows
        /// 3.03, and its top voltage is 200 rather than 210.
        /// </summary>
        static readonly protected PowerRange[] vPulseBasePowerRanges = new[]{
            new PowerRange(6, 10.5),
            new PowerRange(21, 1.515), 
            new PowerRange(200,0.105)};
        static readonly protected PowerRange[] iPulseBasePowerRanges = new[]{
            new PowerRange(6, 3.03),
            new PowerRange(21, 1.515), 
            new PowerRange(210,0.105)};
        /// <summary>
        /// Peak envelopes have only two steps, so any voltage above 6 up to the top bound maps to
        /// 1.515.
        /// </summary>
        static readonly protected PowerRange[] vPulsePeakPowerRanges = new[]{
            new PowerRange(6, 10.5),
            new PowerRange(200,1.515)};
        static readonly protected PowerRange[] iPulsePeakPowerRanges = new[]{
            new PowerRange(6, 10.5),
            new PowerRange(210,1.515)};

        /// <summary>
        /// One step of a power envelope: a voltage bound and its paired current.
        /// </summary>
        internal protected class PowerRange
        {
            public readonly double Voltage;
            public readonly double Current;

            public PowerRange(double voltage, double current)
            {
                Voltage = voltage;
                Current = current;
            }
        }

        /// <summary>
        /// Links a current ranging to the range it selects, so range maps can be searched by either
        /// side.
        /// </summary>
        protected class IsPair
        {
            public readonly SmuIsRanging Ranging;
            public readonly SmuIsRange Range;

            public IsPair(SmuIsRanging ranging, SmuIsRange range)
            {
                Ranging = ranging;
                Range = range;
            }
        }

        /// <summary>
        /// Links a voltage ranging to the range it selects.
        /// </summary>
        protected class VsPair
        {
            public readonly SmuVsRanging Ranging;
            public readonly SmuVsRange Range;

            public VsPair(SmuVsRanging ranging, SmuVsRange range)
            {
                Ranging = ranging;
                Range = range;
            }
        }

        /// <summary>
        /// Returns -1 when the ranging is absent from the map. SearchIsRange relies on its prior
        /// containment check so that this case does not arise for listed rangings.
        /// </summary>
        static int IndexOf(SmuIsRanging ranging, IsPair[] isRangeMap)
        {
            for (int i = 0; i < isRangeMap.Length; i++)
            {
                if (isRangeMap[i].Ranging.Equals(ranging))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Voltage version, always searching the static vsRangeMap.
        /// </summary>
        static int IndexOf(SmuVsRanging ranging)
        {
            for (int i = 0; i < vsRangeMap.Length; i++)
            {
                if (vsRangeMap[i].Ranging.Equals(ranging))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Finds the smallest map entry whose ranging belongs to the set. This is the starting
        /// point for auto ranging, and the result is -1 when the set shares nothing with the map.
        /// </summary>
        static int MinIndexOf(SmuIsRangingSet rangings, IsPair[] isRangeMap)
        {
            for (int i = 0; i < isRangeMap.Length; i++)
            {
                if (rangings.IndexOf(isRangeMap[i].Ranging) >= 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Voltage version of MinIndexOf over vsRangeMap.
        /// </summary>
        static int MinIndexOf(SmuVsRangingSet rangings)
        {
            for (int i = 0; i < vsRangeMap.Length; i++)
            {
                if (rangings.IndexOf(vsRangeMap[i].Ranging) >= 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Matches rangings by IntegralValue: a measure ranging corresponds to a source ranging
        /// when their integral values sum to zero. It throws when no measure ranging has the
        /// negated value.
        /// </summary>
        private SmuImRanging IsRangingToImFixedRanging(SmuIsRanging isRanging)
        {
            foreach (SmuImRanging imRanging in SmuImRanging.Set)
            {
                if (imRanging.IntegralValue + isRanging.IntegralValue == 0)
                {
                    return imRanging;
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Same zero-sum pairing for voltage, turning a source ranging into its fixed measure
        /// ranging.
        /// </summary>
        private SmuVmRanging VsRangingToVmFixedRanging(SmuVsRanging vsRanging)
        {
            foreach (SmuVmRanging vmRanging in SmuVmRanging.Set)
            {
                if (vmRanging.IntegralValue + vsRanging.IntegralValue == 0)
                {
                    return vmRanging;
                }
            }

            throw new ArgumentOutOfRangeException();
        }
    }
}
