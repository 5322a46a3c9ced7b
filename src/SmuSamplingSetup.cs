/*
 * Holds the settings of a high-speed linear SMU sampling measurement: interval, sample count, hold
 * and base-hold times, stepping mode, bias retention and an optional index data name. Setters
 * range-check values against the class constants and throw a specific out-of-range or
 * out-of-options exception, storing the numbers in one private struct. Scale and PostOutput only
 * validate, and always report Linear and SourceValue. Once a multi-channel bias setup is attached
 * with Associate, the stepping mode decides which of its SMU bias entries sample and receive the
 * step-index callback. That choice is reapplied on every stepping change or SyncBiasStepping call.
 * CollectData and SelectData publish the index datum, and SetUp writes two commands to every
 * configured SMU.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuSamplingSetup : Setup, ISmuSamplingSetup, IPostOutputSetup
    {
        private const int    COUNT_MIN = 1;
        private const int    COUNT_MAX = 100000;
        private const int    COUNT_DEFAULT = 1;
        private const double INTERVAL_MIN = 0.00001;
        private const double INTERVAL_MAX = 100000;
        private const double INTERVAL_DEFAULT = 0.00002;
        private const double HOLD_MIN = 0;
        private const double HOLD_MAX = 100000;
        private const double HOLD_DEFAULT = 0;
        private const double BIAS_HOLD_MIN = 0;
        private const double BIAS_HOLD_MAX = 100000;
        private const double BIAS_HOLD_DEFAULT = 0;
        private const double BASE_HOLD_MIN = 0;
        private const double BASE_HOLD_MAX = 100000;
        private const double BASE_HOLD_DEFAULT = 0;

        /// <summary>
        /// All numeric settings live in this value-type struct, so the copy constructor's
        /// assignment gives a clone its own independent copy.
        /// </summary>
        private SamplingSetup ss;
        private string indexName;
        /// <summary>
        /// Always one of SamplingStepMode.Set's entries; it decides how the associated bias
        /// sequence is switched.
        /// </summary>
        private IDescriptor stepping;
        private Switch biasRetention;
        /// <summary>
        /// Bias setup attached through Associate; it stays null until then, and SwitchBiasStepping
        /// does nothing while it is null.
        /// </summary>
        private MultiChannelBiasSetup bias;

        /// <summary>
        /// Suggested choices offered to callers; the setters accept any value inside the MIN/MAX
        /// constants, not just these.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalIntervals = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0.002),
            new FullScaleQualifiedDouble(0.005),
            new FullScaleQualifiedDouble(0.010),
            new FullScaleQualifiedDouble(0.050),
            new FullScaleQualifiedDouble(0.100),
            new FullScaleQualifiedDouble(0.500),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(5),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(50),
        };

        private static readonly IQualifiedDouble[] typicalCounts = new IQualifiedDouble[] {
            new IntegralQualifiedDouble(1),
            new IntegralQualifiedDouble(2),
            new IntegralQualifiedDouble(11),
            new IntegralQualifiedDouble(101),
            new IntegralQualifiedDouble(1001),
            new IntegralQualifiedDouble(5001),
            new IntegralQualifiedDouble(10001),
        };

        private static readonly IQualifiedDouble[] typicalHoldTimes = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0),
            new FullScaleQualifiedDouble(1),
            new FullScaleQualifiedDouble(2),
            new FullScaleQualifiedDouble(5),
            new FullScaleQualifiedDouble(10),
            new FullScaleQualifiedDouble(20),
            new FullScaleQualifiedDouble(50),
        };

        /// <summary>
        /// Only zero is suggested for the base hold, though the setter accepts anything from 0 to
        /// 100000.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalBaseHoldTimes = new IQualifiedDouble[] {
            new FullScaleQualifiedDouble(0),
        };


        public struct Default
        {
            public const double Interval = 0.004;
            public const int Count = 101;
            public const double HoldTime = 0;
            public const double BaseHoldTime = 0;

            public static readonly IDescriptor Stepping = SamplingStepMode.Sequential;
        }


        public SmuSamplingSetup() : this(new NullSetupContext()) { }

        /// <summary>
        /// Starts with a 4 ms interval and 101 samples, giving a 0.4 s duration. Stepping is
        /// sequential, there is no bias retention, no index name and no associated bias.
        /// </summary>
        public SmuSamplingSetup(ISetupContext context) : base(context)
        {
            ss.Interval = 4.0E-3;
            ss.Count = 101;
            ss.Hold = 0;
            ss.BaseHold = 0;
            indexName = string.Empty;
            stepping = SamplingStepMode.Sequential;
            biasRetention = Switch.Off;

            bias = null;
        }

        /// <summary>
        /// Used by Clone: copies every setting but leaves the clone without an associated bias, so
        /// Associate and SyncBiasStepping must be called on it again.
        /// </summary>
        protected SmuSamplingSetup(SmuSamplingSetup x)
        {
            ss = x.ss;
            indexName = x.indexName;
            stepping = x.stepping;
            biasRetention = x.biasRetention;

            bias = null;
        }


        public string IndexName
        {
            get
            {
                return indexName;
            }

            set
            {
                // Trims the name before storing it, so "  t " becomes "t". Null or whitespace-only
                // input becomes the empty string, which disables the index datum in CollectData
                // and SelectData.
                indexName = (value != null && (value = value.Trim()).Length != 0) ? value : string.Empty;
            }
        }

        public bool BiasRetentive
        {
            get
            {
                return biasRetention == Switch.On;
            }

            set
            {
                biasRetention = value ? Switch.On : Switch.Off;
            }
        }


        #region ISmuSamplingSetup Members

        /// <summary>
        /// Only linear sampling exists here. The setter throws for a value outside
        /// SmuSamplingMode.Set and accepts null without effect, but the getter always returns
        /// Linear whatever was set.
        /// </summary>
        public virtual IDescriptor Scale
        {
            get
            {
                return SmuSamplingMode.Linear;
            }

            set
            {
                if (value != null) {
                    int index = SmuSamplingMode.Set.IndexOf(value);
                    if (index < 0) {
                        throw new SmuSamplingModeOutOfOptionsException(value, SmuSamplingMode.Set);
                    }
                }
            }
        }

        public IDescriptorSet Scales
        {
            get { return SmuSamplingMode.Set; }
        }

        public virtual IQualifiedDouble Interval
        {
            get
            {
                return new FullScaleQualifiedDouble(ss.Interval);
            }

            set
            {
                SetInterval(value);
            }
        }

        public IQualifiedDouble[] Intervals
        {
            get { return typicalIntervals; }
        }

        public virtual IQualifiedDouble Count
        {
            get
            {
                return new IntegralQualifiedDouble(ss.Count);
            }

            set
            {
                SetCount(value);
            }
        }

        public IQualifiedDouble[] Counts
        {
            get { return typicalCounts; }
        }

        public int SampleCount
        {
            get { return ss.Count; }
        }

        /// <summary>
        /// Computed on every read from the interval and count rather than stored; see CalcDuration.
        /// </summary>
        public virtual IQualifiedDouble Duration
        {
            get { return CalcDuration(); }
        }

        /// <summary>
        /// The setter range-checks against the BIAS_HOLD constants, and null resets the hold to 0.
        /// </summary>
        public virtual IQualifiedDouble HoldTime
        {
            get { return new FullScaleQualifiedDouble(ss.Hold); }
            set { SetBiasHoldTime(value); }
        }

        public IQualifiedDouble[] HoldTimes
        {
            get { return typicalHoldTimes; }
        }

        public virtual IQualifiedDouble BaseHoldTime
        {
            get
            {
                return new FullScaleQualifiedDouble(ss.BaseHold);
            }

            set
            {
                SetBaseHoldTime(value);
            }
        }

        public IQualifiedDouble[] BaseHoldTimes
        {
            get { return typicalBaseHoldTimes; }
        }

        /// <summary>
        /// As with Scale, this only validates: a value outside PostSamplingOutput.Set throws, but
        /// the getter always returns SourceValue.
        /// </summary>
        public virtual IDescriptor PostOutput
        {
            get
            {
                return PostSamplingOutput.SourceValue;
            }

            set
            {
                if (value != null) {
                    int index = PostSamplingOutput.Set.IndexOf(value);
                    if (index < 0) {
                        throw new PostOutputOutOfOptionsException(value, PostSamplingOutput.Set);
                    }
                }
            }
        }

        public IDescriptorSet PostOutputs
        {
            get { return PostSamplingOutput.Set; }
        }

        public virtual IDescriptor BiasRetention
        {
            get
            {
                return GetBiasRetention();
            }

            set
            {
                // Null means Off; any other value must belong to Switch.Set.
                SetBiasRetention(value != null ? value : Switch.Off);
            }
        }

        public IDescriptorSet BiasRetentions
        {
            get { return Switch.Set; }
        }

        public virtual IDescriptor Stepping
        {
            get
            {
                return stepping;
            }

            set
            {
                SetStepping(value);
            }
        }

        public IDescriptorSet Steppings
        {
            get { return SamplingStepMode.Set; }
        }

        public bool IsHighSpeedSampling
        {
            get { return true; }
        }

        #endregion

        #region ISpaSweepSetup Members

        public override object Clone()
        {
            return new SmuSamplingSetup(this);
        }

        public int GetSampleCount(IQualifiedDouble time)
        {
            return CalcSampleCount(time);
        }

        /// <summary>
        /// Only stores the reference. The current stepping mode reaches the bias sequence the next
        /// time SyncBiasStepping or the Stepping setter runs.
        /// </summary>
        public void Associate(MultiChannelBiasSetup bias)
        {
            this.bias = bias;
        }

        public void SyncBiasStepping()
        {
            SwitchBiasStepping();
        }

        public void CollectData(DatumDescriptorSet collection)
        {
            Throw.ForNull(collection);

            // An empty index name means no index datum is published.
            if (indexName.Length > 0) {
                DatumDescriptor index = CreateIndex();
                // The index datum's name must not clash with a datum already in the collection.
                if (collection.IndexOf(index) >= 0) {
                    throw new DuplicateDataNameException(index.Name);
                }
                collection.Add(index);
            }
        }

        public IChannelDataReader SelectData(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            ChannelDataGeneratorSet collector = new ChannelDataGeneratorSet();

            if (indexName.Length > 0) {
                DatumDescriptor index = CreateIndex();
                // A generator is created only when the caller selected the index datum.
                if (selection.IndexOf(index) >= 0) {
                    try {
                        collector.Add(new IndexDataGenerator(index));
                    } catch (ArgumentException) {
                        throw new DuplicateDataNameException(index.Name);
                    }
                }
            }

            return collector;
        }

        public void Inspect()
        {
            InspectInterval();

            InspectCount();

            InspectHoldTime();
        }

        /// <summary>
        /// For each configured SMU, writes a SourFuncTrigContOn command and then an OutpProtStatOff
        /// command through the CUIO of the frame that holds its channel.
        /// </summary>
        public override void SetUp()
        {
            Smu[] smus = Context.Configuration.GetSmus();

            SourFuncTrigContOn srcFuncTriggerOn = new SourFuncTrigContOn();
            OutpProtStat outputProtectionOff = new OutpProtStatOff();

            foreach (Smu smu in smus) {
                // Both command objects are reused for every SMU, so their channel is reassigned
                // before each pair of writes.
                srcFuncTriggerOn.Channel = outputProtectionOff.Channel = smu.Channel;

                // Channel.
                Context.Cuios[smu.Channel.FrameIndex].Write(srcFuncTriggerOn as ICommand);
                Context.Cuios[smu.Channel.FrameIndex].Write(outputProtectionOff as ICommand);
            }
        }

        #endregion

        private void SetInterval(IQualifiedDouble value)
        {
            // Null falls back to the 20 µs default. Both bounds are inclusive, so 10 µs and 100000
            // s are accepted.
            IQualifiedDouble interval = value != null ? value : new QualifiedDouble(INTERVAL_DEFAULT);
            if (InRange(interval, new QualifiedDouble(INTERVAL_MIN), new QualifiedDouble(INTERVAL_MAX))) {
                ss.Interval = interval.Value;
            } else {
                throw new SmuSamplingIntervalOutOfRangeException(INTERVAL_MIN, INTERVAL_MAX);
            }
        }

        private void SetCount(IQualifiedDouble value)
        {
            // Rounds to the nearest integer before the range check, so 2.6 becomes 3. Under
            // Math.Round's default round-half-to-even rule, 2.5 becomes 2. Null gives 1.
            int count = value != null ? (int)System.Math.Round(value.Value) : COUNT_DEFAULT;
            if (InRange(count, COUNT_MIN, COUNT_MAX)) {
                ss.Count = count;
            } else {
                throw new SmuSamplingCountOutOfRangeException(COUNT_MIN, COUNT_MAX, SmuSamplingMode.Linear.ToString());
            }
        }

        private int CalcSampleCount(IQualifiedDouble time)
        {
            return CalcSampleCountOfLinear(time);
        }

        /// <summary>
        /// Gives the number of samples needed to cover the given time: ceiling(time / interval) +
        /// 1, capped at COUNT_MAX. With a 4 ms interval, 10 ms gives ceiling(2.5) + 1 = 4; zero or
        /// negative time gives 1.
        /// </summary>
        private int CalcSampleCountOfLinear(IQualifiedDouble time)
        {
            if (time.Value <= 0) {
                return COUNT_MIN;
            } else {
                int count = COUNT_MAX;
                // If the result is too large for an int, Convert.ToInt32 throws OverflowException
                // and the cap of 100000 is kept.
                try {
                    count = System.Math.Min(Convert.ToInt32(System.Math.Ceiling(time.Value / ss.Interval) + 1), count);
                } catch (OverflowException) {
                }
                return count;
            }
        }


        /// <summary>
        /// Time from the first to the last sample is interval × (count − 1). For example, 0.004 ×
        /// (101 − 1) = 0.4 s, and a single sample gives zero.
        /// </summary>
        private IQualifiedDouble CalcDuration()
        {
            return new QualifiedDouble(ss.Interval * (ss.Count - 1), int.MaxValue, 1E-6, new ValidValidityQualifier());
        }

        private void SetBiasHoldTime(IQualifiedDouble value)
        {
            IQualifiedDouble delay = value != null ? value : new QualifiedDouble(BIAS_HOLD_DEFAULT);
            if (InRange(delay, new QualifiedDouble(BIAS_HOLD_MIN), new QualifiedDouble(BIAS_HOLD_MAX))) {
                ss.Hold = delay.Value;
            } else {
                throw new SmuSamplingHoldTimeOutOfRangeException(BIAS_HOLD_MIN, BIAS_HOLD_MAX);
            }
        }

        private void SetBaseHoldTime(IQualifiedDouble value)
        {
            // Same inclusive range rule as the bias hold time; null resets the base hold to 0.
            IQualifiedDouble delay = value != null ? value : new QualifiedDouble(BASE_HOLD_DEFAULT);
            if (InRange(delay, new QualifiedDouble(BASE_HOLD_MIN), new QualifiedDouble(BASE_HOLD_MAX))) {
                ss.BaseHold = delay.Value;
            } else {
                throw new SmuSamplingHoldTimeOutOfRangeException(BASE_HOLD_MIN, BASE_HOLD_MAX);
            }
        }

        private IDescriptor GetBiasRetention()
        {
            return biasRetention;
        }

        private void SetBiasRetention(IDescriptor value)
        {
            int index = Switch.Set.IndexOf(value);
            if (index < 0) {
                throw new BiasRetentionOutOfOptionsException(value, Switch.Set);
            }
            // Stores the set's own entry rather than the object the caller passed.
            biasRetention = Switch.Set[index];
        }

        private void SetStepping(IDescriptor value)
        {
            int index = SamplingStepMode.Set.IndexOf(value);
            if (index < 0) {
                throw new SmuSamplingStepModeOutOfOptionsException(value, SamplingStepMode.Set);
            }
            stepping = SamplingStepMode.Set[index];

            // Every stepping change is pushed to the associated bias sequence at once.
            SwitchBiasStepping();
        }

        /// <summary>
        /// Simultaneous stepping makes every SMU bias entry sample; any other mode leaves sampling
        /// only on the last entry. Both paths pass PredicateStepIndex as the step-index callback.
        /// </summary>
        private void SwitchBiasStepping()
        {
            if (bias == null) {
                return;
            }

            if (stepping == SamplingStepMode.Simultaneous) {
                SwitchToSimultaneousStepping(bias.Sequence, PredicateStepIndex);
            } else {
                SwitchToSequentialStepping(bias.Sequence, PredicateStepIndex);
            }
        }

        private DatumDescriptor CreateIndex()
        {
            // The index datum runs from COUNT_MIN to the current count, e.g. 1 to 101 with the
            // defaults.
            return IndexDataGenerator.CreateDatum(indexName, COUNT_MIN, ss.Count);
        }

        private void InspectInterval()
        {
        }

        private void InspectCount()
        {
        }

        private void InspectHoldTime()
        {
        }

        /// <summary>
        /// Step-index callback handed to sampling bias entries. It returns 0 when the hold time is
        /// zero or positive. For a negative hold, it returns the number of interval grid points
        /// covering the hold's magnitude.
        /// </summary>
        private int PredicateStepIndex()
        {
            if (!(ss.Hold < 0)) {
                return 0;
            } else {
                return CalcGridCount(System.Math.Abs(ss.Hold), ss.Interval);
            }
        }

        /// <summary>
        /// Counts grid points over the span, including the start: 1 + floor(span / interval). For a
        /// span of 0.01 and an interval of 0.004 that is 1 + 2 = 3. A NaN quotient or one above
        /// int.MaxValue returns 0.
        /// </summary>
        private int CalcGridCount(double span, double interval)
        {
            double countD = span / interval;
            if (double.IsNaN(countD) || (countD > int.MaxValue)) {
                return 0;
            } else {
                return 1 + (int)countD;
            }
        }

        /// <summary>
        /// Every SmuIvBiasSetup in the sequence samples and queries the shared step index; entries
        /// of other types are left untouched.
        /// </summary>
        private static void SwitchToSimultaneousStepping(BiasSetupSequence setups, ChannelDataGenerator.IndexQuery stepIndexPredicate)
        {
            for (int index = 0; index < setups.Count; ++index) {
                SmuIvBiasSetup bias = setups[index] as SmuIvBiasSetup;
                if (bias != null) {
                    bias.Bias.Sampling = true;
                    bias.Bias.SetStepIndexQuery(stepIndexPredicate);
                }
            }
        }

        /// <summary>
        /// Only the last entry samples and receives the step-index callback. Walking backwards to
        /// the first entry, each earlier SmuIvBiasSetup stops sampling and has its callback
        /// cleared.
        /// </summary>
        private static void SwitchToSequentialStepping(BiasSetupSequence setups, ChannelDataGenerator.IndexQuery stepIndexPredicate)
        {
            int index = setups.Count;
            SmuIvBiasSetup last = setups[--index] as SmuIvBiasSetup;
            if (last != null) {
                last.Bias.Sampling = true;
                last.Bias.SetStepIndexQuery(stepIndexPredicate);
            }
            while (index > 0) {
                SmuIvBiasSetup bias = setups[--index] as SmuIvBiasSetup;
                if (bias != null) {
                    bias.Bias.Sampling = false;
                    bias.Bias.SetStepIndexQuery(null);
                }
            }
        }

        /// <summary>
        /// Compares only the Value of each qualified double, inclusive at both ends.
        /// </summary>
        private static bool InRange(IQualifiedDouble value, IQualifiedDouble min, IQualifiedDouble max)
        {
            return value.Value >= min.Value && value.Value <= max.Value;
        }

        private static bool InRange(int value, int min, int max)
        {
            return value >= min && value <= max;
        }

        private struct SamplingSetup
        {
            public double                Hold;
            public double                BaseHold;
            public double                Interval;
            public int                   Count;
        }
    }
}
