/*
 * Produces a current staircase of count levels from start to stop on a linear series, holding each
 * level for sampleCountPerStep consecutive Generate calls before moving to the next.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using System;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Iステップ波形生成
    /// </summary>
    public class SmuIStepDataGenerator : SmuIsDataGenerator
    {
        private readonly double start;
        private readonly double stop;
        private readonly int count;

        /// <summary>
        /// Level number, mapped through CirculateIndex against count before sampling.
        /// </summary>
        private int index;

        private readonly int sampleCountPerStep;
        /// <summary>
        /// Counts all Generate calls and decides when the level advances.
        /// </summary>
        private int sampleIndex;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SmuIStepDataGenerator
        (
           DatumDescriptor datumDscr,
            SmuTraits traits,
            SmuIsRanging ranging,
            Double start,
            Double stop,
            int count,
            int sampleCountPerStep
            )
            : base(datumDscr, traits, ranging)
        {
            // A series needs at least two levels and each step at least one sample; anything less
            // throws ArgumentException.
            if ((count < 2) || (sampleCountPerStep < 1))
            {
                throw new ArgumentException();
            }
            this.start = start;
            this.stop = stop;
            this.count = count;
            this.index = 0;
            this.sampleCountPerStep = sampleCountPerStep;
            this.sampleIndex = 0;

        }
        /// <summary>
        /// 生成.
        /// </summary>
        /// <returns>生成値.</returns>
        public override IQualifiedDouble Generate()
        {
            IQualifiedDouble ret =
                CreateIsValue(
                    LinearSeries.Sample(
                        start,
                        stop,
                        count,
                        SmuSourceDataGenerator.CirculateIndex(
                            index,
                            count)
                    ));
            // With sampleCountPerStep 3, calls 1 to 3 return level 0 and the third call advances
            // index, so call 4 returns level 1.
            if (((++sampleIndex) % sampleCountPerStep) == 0)
            {
                index++;
            }
            return ret;
        }
    }
}
