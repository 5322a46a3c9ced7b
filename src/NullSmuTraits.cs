using Ag = Agilent.B1500.Instrumentation.Models;
using As = Agilent.B1500.Instrumentation.Models.Spa;

using Pr = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Si = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  /// <summary>
  /// Specifies the traits of an SMU whose model is undetermined.
  /// </summary>
  public class NullSmuTraits : VirtualSmuTraits
  {
    /// <summary>
    /// One qualifier instance is shared by every NullSmuTraits object, so all of them report the
    /// same Qualifier reference.
    /// </summary>
    static readonly Si::NullSmuQualifier qualifier;

    static NullSmuTraits()
    {
      qualifier = new Si::NullSmuQualifier();
    }

    /// <summary>
    /// Gets the qualifier of the SMU.
    /// </summary>
    /// <value>
    /// The qualifier of the SMU.
    /// </value>
    public override Si::SmuQualifier Qualifier
    {
      get
      {
        return qualifier;
      }
    }
  }
}
