namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using System;
    using DataModels = Agilent.B1500.DataModels;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

    /// <summary>
    /// Represents a generator of FIMV sweep data.
    /// </summary>
    public class SmuVSweepDataGenerator : SmuVsDataGenerator
    {
        private readonly double start;

        private readonly double stop;

        private readonly int count;

        private int index;

        private SmuSourceDataGenerator.SamplingMethod sampling;

        private SmuSourceDataGenerator.IndexingMethod indexing;

        /// <summary>
        /// Initializes a new instance of the SmuVSweepDataGenerator class.
        /// </summary>
        /// <param name="datumDscr">A descriptor for the fourth dimension.</param>
        /// <param name="traits">An SmuTraits object.</param>
        /// <param name="ranging">Voltage range.</param>
        /// <param name="exponential">Whether you're doing an exponential sweep.</param>
        /// <param name="oscillatory">Whether you're doing an oscillatory sweep.</param>
        /// <param name="start">A starting value of the ordinate.</param>
        /// <param name="stop">A stopping value of the ordinate.</param>
        /// <param name="count">A number of points in the linear sweep.</param>
        /// <exception cref="ArgumentOutOfRangeException">count &lt; 2.</exception>
        public SmuVSweepDataGenerator(DataModels::DatumDescriptor datumDscr, SmuTraits traits, Intrinsics::SmuVsRanging ranging, bool exponential, bool oscillatory, double start, double stop, int count)
            : base(datumDscr, traits, ranging)
        {
            // Fewer than two points cannot span start to stop. This throws
            // ArgumentOutOfRangeException, unlike the ArgumentException of the step generator.
            if (count < 2) {
                throw new ArgumentOutOfRangeException();
            }

            this.start = start;
            this.stop = stop;
            this.count = count;
            this.index = 0;

            // One branch is an explicit delegate so the conditional expression has a type; a
            // method group alone has none. Exponential or linear spacing is fixed for the life of
            // the generator.
            this.sampling = exponential
                ? ExponentialSeries.Sample
                : new SmuSourceDataGenerator.SamplingMethod(LinearSeries.Sample);

            // Oscillating or circulating index mapping is likewise fixed here.
            this.indexing = oscillatory
                ? OscillateIndex
                : new SmuSourceDataGenerator.IndexingMethod(CirculateIndex);
        }

        /// <summary>
        /// Generates sweep data.
        /// </summary>
        /// <returns>A quantity with the specified accuracy.</returns>
        public override DataModels::IQualifiedDouble Generate()
        {
            // The post-increment makes the first call use index 0. The indexing method maps the
            // ever-growing index onto the count points.
            return this.CreateVsValue(this.sampling(this.start, this.stop, this.count, this.indexing(this.index++, this.count)));
        }
    }
}
