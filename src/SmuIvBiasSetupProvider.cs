/*
 * Builds bias setups for SMU descriptors. Test accepts only SmuDescriptor, and Create returns null
 * for any other descriptor. The protected overload creates a combined current/voltage bias setup,
 * and subclasses can override it to return another setup type.
 */
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using ServiceInterface;


  /// <summary>
  /// Provides the set-up instances for the constant current or the voltage output mode SMUs.
  /// </summary>
  public class SmuIvBiasSetupProvider : ChannelUnitBiasSetupProvider
  {
    #region "overrides ChannelUnitBiasSetupProvider"

    public override bool Test (ResourceDescriptor dscr)
    {
      return dscr is SmuDescriptor;
    }

    public override ChannelUnitBiasSetup Create (ISetupContext context, IResourceDescriptor resDscr)
    {
      SmuDescriptor smuDscr = resDscr as SmuDescriptor;
      return (smuDscr != null) ? Create (context, smuDscr) : null;
    }
    #endregion

    protected virtual ChannelUnitBiasSetup Create (ISetupContext context, SmuDescriptor smuDscr)
    {
      return new SmuIvBiasSetup (context, smuDscr);
    }
  } 
}
