namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// Defines the interface of the SMU IS range predicate.
    /// </summary>
    public interface ISmuIsRangePredicate
    {
        /// <summary>
        /// Returns the SMU IS range that is used for applying the source value.
        /// </summary>
        /// <param name="source">Source value.</param>
        /// <returns>SMU IS Range Value.</returns>
        Intrinsics.SmuIsRange Range(double source);
    }
}
