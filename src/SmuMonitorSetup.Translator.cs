/*
 * Turns a monitor range string into a range descriptor by looking it up in the SMU voltage or
 * current boundary set.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  /// <summary>
  /// Defines translation operations between monitor
  /// setup elements.
  /// </summary>
  public class SmuMonitorSetupTranslator
   : Spa.Primitives.ISmuMonitorSetupTranslator
  {
    public SmuMonitorSetupTranslator()
    {
      // empty
    }

    #region ISmuMonitorSetupTranslator interface

    public DataModels.IDescriptor TranslateVmRange(string value)
    {
      return Spa.Intrinsics.SmuRanging.VBoundary.FindInSet(value);
    }

    /// <summary>
    /// Same lookup as TranslateVmRange, but against the current range boundaries.
    /// </summary>
    public DataModels.IDescriptor TranslateImRange(string value)
    {
      return Spa.Intrinsics.SmuRanging.IBoundary.FindInSet(value);
    }
    #endregion
  }
}
