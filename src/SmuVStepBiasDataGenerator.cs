namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    using DataModels = Agilent.B1500.DataModels;
    using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
    using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

    /// <summary>
    /// Represents a generator of FIMV step bias data.
    /// </summary>
    public class SmuVStepBiasDataGenerator : SmuVsDataGenerator
    {
        private readonly DataModels::QualifiedDouble stepBase;

        private readonly DataModels::QualifiedDouble stepPeak;

        private readonly Spa::ChannelDataGenerator.IndexQuery stepIndexQuery;

        private int stepIndex;

        private int index;

        /// <summary>
        /// Initializes a new instance of the SmuVStepBiasDataGenerator class.
        /// </summary>
        /// <param name="datumDscr">A descriptor for the fourth dimension.</param>
        /// <param name="traits">An SmuTraits object.</param>
        /// <param name="ranging">Voltage range.</param>
        /// <param name="stepBase">A base value in FIMV Step Bias.</param>
        /// <param name="stepPeak">A peak value in FIMV Step Bias.</param>
        /// <param name="stepIndexQuery">Provide the ordinal number at which the peak value appears.</param>
        public SmuVStepBiasDataGenerator(DataModels::DatumDescriptor datumDscr, SmuTraits traits, Intrinsics::SmuVsRanging ranging, double stepBase, double stepPeak, Spa::ChannelDataGenerator.IndexQuery stepIndexQuery)
            : base(datumDscr, traits, ranging)
        {
            this.stepBase = CreateVsValue(stepBase);
            this.stepPeak = CreateVsValue(stepPeak);
            // With no query, the step index is 0, so every sample is the peak value.
            this.stepIndexQuery = (stepIndexQuery != null) ? stepIndexQuery : Fallback;
            this.stepIndex = -1;
            this.index = 0;
        }

        /// <summary>
        /// Generates step bias data.
        /// </summary>
        /// <returns>A quantity with the specified accuracy.</returns>
        public override DataModels::IQualifiedDouble Generate()
        {
            // The call count starts at 0 and is never reset.
            var bitIndex = this.index++;

            // The query is called on the first Generate and its result is cached. A negative
            // result is not cached, so the query runs again on the next call.
            var stepIndex = (this.stepIndex >= 0)
                ? this.stepIndex
                : (this.stepIndex = this.stepIndexQuery());

            // For example, with step index 3, calls 0 to 2 return the base and every call from 3
            // on returns the peak.
            return bitIndex >= stepIndex
                ? this.stepPeak
                : this.stepBase
                ;
        }

        private static int Fallback()
        {
            return 0;
        }
    }
}
