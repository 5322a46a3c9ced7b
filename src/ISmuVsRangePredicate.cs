namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Defines the interface of the SMU Vs range predicate.
    /// </summary>
    public interface ISmuVsRangePredicate
    {
        /// <summary>
        /// Returns the SMU Vs range that is used for applying the source value.
        /// </summary>
        /// <param name="source">Source value.</param>
        /// <returns>SMU Vs range value.</returns>
        Intrinsics.SmuVsRange Range(double source);
    }
}
