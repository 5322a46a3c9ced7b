/*
 * Produces the sourced current for each sample of a list step. Each list value is returned
 * sampleCountPerStep times in a row before the next value is used. The growing index is passed
 * through SmuSourceDataGenerator.CirculateIndex before the array is read, and each value goes
 * through CreateIsValue with the ranging given to the base constructor.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// 
    /// </summary>
    public class SmuIListStepDataGenerator : SmuIsDataGenerator
    {
        #region members
        private readonly double[] sources;
        private int index;
        private readonly int sampleCountPerStep;
        private int sampleIndex;

        #endregion //members

        #region factories
        /// <summary>
        /// 
        /// </summary>
        /// <param name="datumDscr"></param>
        /// <param name="traits"></param>
        /// <param name="ranging"></param>
        /// <param name="sources"></param>
        /// <param name="sampleCountPerStep"></param>
        /// <exception cref="ArgumentNullException">datumDscr is null</exception>
        /// <exception cref="ArgumentNullException">traits is null</exception>
        /// <exception cref="ArgumentNullException">sources is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">sources is empty</exception>
        /// <exception cref="ArgumentOutOfRangeException">sampleCountPerStep is too small</exception>
        public SmuIListStepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double[] sources, int sampleCountPerStep)
            : base(datumDscr, traits, ranging)
        {
            Throw.ForNull(sources);
            // An empty list or a count below 1 is refused. A count of zero would make the modulo
            // in Generate divide by zero.
            if (sources.Length < 1 || sampleCountPerStep < 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.sources = sources;
            this.index = 0;
            this.sampleCountPerStep = sampleCountPerStep;
            this.sampleIndex = 0;
        }
        #endregion //factories

        #region methods Overridden
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override IQualifiedDouble Generate()
        {
            IQualifiedDouble source = this.CreateIsValue(this.sources[SmuSourceDataGenerator.CirculateIndex(this.index, this.sources.Length)]);
            // Trace with sources {1, 2} and count 3: sampleIndex goes 1, 2, 3, and only at 3 does
            // index move to 1. Calls therefore return 1, 1, 1, 2, 2, 2.
            if ((++this.sampleIndex % this.sampleCountPerStep) == 0)
            {
                this.index++;
            }
            return source;
        }
        #endregion //methods Overridden
    }
}
