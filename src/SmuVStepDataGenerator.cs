namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using System;
    using DataModels = Agilent.B1500.DataModels;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    /// <summary>
    /// Represents a generator of step data.
    /// </summary>
    /// <remarks>
    /// This class generates the ordinate data of staircase that changes
    /// with the spacing in linear from start to stop.
    /// </remarks>
    public class SmuVStepDataGenerator : SmuVsDataGenerator
    {
        private readonly double start;

        private readonly double stop;

        private readonly int count;

        private int index;

        private readonly int sampleCountPerStep;

        private int sampleIndex;

        /// <summary>
        /// Initializes a new instance of the SmuVStepDataGenerator class.
        /// </summary>
        /// <param name="datumDscr">A descriptor for the fourth dimension.</param>
        /// <param name="traits">An SmuTraits object.</param>
        /// <param name="ranging">Voltage range.</param>
        /// <param name="start">A starting value of the ordinate.</param>
        /// <param name="stop">A stopping value of the ordinate.</param>
        /// <param name="count">A number of points in the linear sweep.</param>
        /// <param name="sampleCountPerStep">A number of samples per step.</param>
        /// <exception cref="ArgumentException">count &lt; 2.</exception>
        /// <exception cref="ArgumentException">sampleCountPerStep &lt; 1.</exception>
        public SmuVStepDataGenerator(DataModels::DatumDescriptor datumDscr, SmuTraits traits, Intrinsics::SmuVsRanging ranging, double start, double stop, int count, int sampleCountPerStep)
            : base(datumDscr, traits, ranging)
        {
            // At least two points are needed to span start to stop, and each step must yield at
            // least one sample.
            if (count < 2 || sampleCountPerStep < 1) {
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
        /// Generates step data.
        /// </summary>
        /// <returns>A quantity with the specified accuracy.</returns>
        public override DataModels::IQualifiedDouble Generate()
        {
            // The index grows without bound; CirculateIndex maps it onto the count points. For
            // example, start 0, stop 1, count 3 and two samples per step give 0, 0, 0.5, 0.5, 1,
            // 1.
            var value = this.CreateVsValue(LinearSeries.Sample(this.start, this.stop, this.count, CirculateIndex(this.index, this.count)));
            // The step advances after the value is taken, once every sampleCountPerStep calls;
            // sampleIndex is never reset.
            if ((this.sampleIndex = this.sampleIndex + 1) % this.sampleCountPerStep == 0) {
                ++this.index;
            }

            return value;
        }
    }
}
