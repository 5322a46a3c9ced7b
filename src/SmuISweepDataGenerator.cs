using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// iスイープ値データ生成器
    /// </summary>
    public class SmuISweepDataGenerator : SmuIsDataGenerator
    {
        private readonly double start;
        private readonly double stop;
        private readonly int count;

        private int index;

        private SmuSourceDataGenerator.SamplingMethod sampling;
        private SmuSourceDataGenerator.IndexingMethod indexing;

        /// <summary>
        /// Constructs a generator to stimulate the specified SMU.
        /// </summary>
        /// <param name="datumDscr">Used as part of the scale name.</param>
        /// <param name="traits">Tells what constitutes an valid source value.</param>
        /// <param name="ranging">指定された機器に対して、現在値の測定レンジモードを指定する</param>
        /// <param name="exponential">Tells if source values need to be in the exponential series or not.</param>
        /// <param name="oscillatory">Tells if source values need to sweep back and forth or not.</param>
        /// <param name="start">印加値の最初のポイント</param>
        /// <param name="stop">印加値の最後ポイント</param>
        /// <param name="count">印加値の全ポイント数</param>
        public SmuISweepDataGenerator
        (
            DatumDescriptor datumDscr,
            SmuTraits traits,
            SmuIsRanging ranging,
            bool exponential,
            bool oscillatory,

            double start,
            double stop,
            int count
        )
            : base(datumDscr, traits, ranging)
        {
            // At least two points are needed to span from start to stop.
            if (count < 2)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.start = start;
            this.stop = stop;
            this.count = count;

            this.index = 0;
            // The sampling delegate picks an exponential or linear series between start and stop
            // at the given point index.
            this.sampling =
                exponential
                ? (SmuSourceDataGenerator.SamplingMethod)ExponentialSeries.Sample
                : (SmuSourceDataGenerator.SamplingMethod)LinearSeries.Sample;
            // The indexing delegate either wraps back to the start or sweeps back and forth across
            // the count points.
            this.indexing =
                oscillatory
                ? (SmuSourceDataGenerator.IndexingMethod)SmuSourceDataGenerator.OscillateIndex
                : (SmuSourceDataGenerator.IndexingMethod)SmuSourceDataGenerator.CirculateIndex;
        }

        /// <summary>
        /// iスイープ波形のデータ値を生成
        /// </summary>
        /// <returns>generated iスイープ波形のデータ値</returns>
        public override IQualifiedDouble Generate()
        {
            // The index grows without bound; the indexing method maps it into the range of count
            // points.
            return CreateIsValue(
                this.sampling(
                    this.start,
                    this.stop,
                    this.count,
                    this.indexing(this.index++, this.count)));
        }
    }
}
