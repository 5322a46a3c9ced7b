using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using ServiceInterface;


	/// <summary>
	/// Provides the monitor set-up instances for the SMUs, which record current or voltage.
	/// </summary>
	public class SmuIvMonitorSetupProvider : ChannelUnitMonitorSetupProvider
	{
		#region overrides ChannelUnitMonitorSetupProvider

		/// <summary>
		/// Only SMU descriptors are handled by this provider.
		/// </summary>
		public override bool Test (IResourceDescriptor dscr)
		{
			return dscr is SmuDescriptor;
		}

		/// <summary>
		/// Creates the monitor set-up of the SMU; returns null for a non-SMU descriptor, so the
		/// provider set moves on to its next provider.
		/// </summary>
		public override ChannelUnitMonitorSetup Create (ISetupContext context, IResourceDescriptor dscr)
		{
			SmuDescriptor smuDscr = dscr as SmuDescriptor;
			return (smuDscr != null) ? Create (context, smuDscr) : null;
		}
		#endregion

		/// <summary>
		/// Derived providers override this to supply a specialised setup.
		/// </summary>
		protected virtual ChannelUnitMonitorSetup Create (ISetupContext context, SmuDescriptor smuDscr)
		{
			return new SmuIvMonitorSetup (context, smuDscr);
		}
	}
}
