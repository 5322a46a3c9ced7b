/*
 * Produces the sourced current for each sample of a list sweep that repeats over steps. Each call
 * moves one place through the list, and every sampleCountPerStep-th call restarts the list at its
 * first value. The index is passed through SmuSourceDataGenerator.CirculateIndex, and values go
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
    public class SmuIListSweepDataGenerator : SmuIsDataGenerator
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
        public SmuIListSweepDataGenerator(DatumDescriptor datumDscr, SmuTraits traits, SmuIsRanging ranging, double[] sources, int sampleCountPerStep)
            : base(datumDscr, traits, ranging)
        {
            Throw.ForNull(sources);
            // An empty list or a count below 1 is refused, since Generate takes sampleCountPerStep
            // as a modulo divisor.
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
            // Trace with sources {a, b, c} and count 3: calls return a, b, c, and the third call
            // sets index back to 0, so the next three are a, b, c again. With count 2 the pattern
            // is a, b, a, b.
            if ((++this.sampleIndex % this.sampleCountPerStep) == 0)
            {
                this.index = 0;
            }
            else
            {
                this.index++;
            }
            return source;
        }
        #endregion //methods Overridden
    }
}
