/*
 * Maps a resource descriptor to an SMU port setting. Test accepts only SmuDescriptor instances,
 * and Create downcasts and hands the descriptor to a protected virtual overload that builds a
 * SmuPortSetup.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
/// <summary>
/// For internal use only.
/// </summary>
/// <exclude/>
public class SmuPortSetupProvider: ChannelUnitPortSetupProvider
	{
	/// <exclude/>
	public override bool Test(IResourceDescriptor dscr)
		{
		return dscr is SmuDescriptor;
		}
	/// <exclude/>
	public override ChannelUnitPortSetup Create(ISetupContext context, IResourceDescriptor resDscr)
		{
		SmuDescriptor smuDscr = resDscr as SmuDescriptor;
		if (smuDscr != null) {
			return this.Create(context, smuDscr);
			}
		// Any other descriptor type yields null instead of an exception.
		return null;
		}

	/// <exclude/>
	protected virtual ChannelUnitPortSetup Create(ISetupContext context, SmuDescriptor smuDscr)
		{
		// A subclass can override this overload to return a different setting for the same
		// descriptor.
		return new SmuPortSetup(context, smuDscr);
		}
	}


}
