/*
 * Abstract setup base for a channel-unit port. Subclasses supply the resource descriptor through
 * GetResDscr, and both ResDscr properties call it on every read.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public abstract class ChannelUnitPortSetup : Setup, IChannelUnitPortSetup
	{
		/// <summary>
		/// Nothing is cached here; each ResDscr access calls this again.
		/// </summary>
		protected abstract ResourceDescriptor GetResDscr();

		//=================
		// ChannelUnitPortSetup
		//=================
		protected ChannelUnitPortSetup(ISetupContext context)
			: base(context)
		{
		}

		protected ChannelUnitPortSetup(ChannelUnitPortSetup x)
			: base(x)
		{
		}
		IResourceDescriptor IChannelUnitPortSetup.ResDscr
		{
			get { return GetResDscr(); }
		}
		/// <summary>
		/// @~english Receives the resource descriptor that explains this port setup.
		/// @~
		/// </summary>
		public ResourceDescriptor ResDscr
		{
			get { return GetResDscr(); }
		}
		/// <summary>
		/// True unless a subclass overrides it.
		/// </summary>
		public virtual bool Mutable
		{
			get { return true; }
		}
	}
}
