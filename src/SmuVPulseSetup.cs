/*
 * Voltage-pulse setup that passes its pulse base through to an associated pulse intrinsic. Until
 * Associate is called, reads return a zero qualified value and writes are dropped. Clones start
 * without an association, and Associate also sets enabled.
 */
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuVPulseSetup : SmuPulseSetup, ISmuVPulseSetup
	{
		public SmuVPulseSetup() : this( new NullSetupContext(), ServiceInterface.SmuDescriptor.CreateVirtual() )
		{
		}

		public SmuVPulseSetup( ISetupContext context, ServiceInterface.SmuDescriptor smuDscr ) : base( context, smuDscr )
		{
			this.vPulse = null;
		}

		protected SmuVPulseSetup( SmuVPulseSetup x ) : base( x )
		{
			this.vPulse = null;
		}

		public override IQualifiedDouble[] PulseBases
		{
			get
			{
				// The offered pulse bases are the typical voltage sources of this setup's SMU
				// traits.
				return this.GetSmu().Traits.GetTypicalVSources();
			}
		}

		public override object Clone()
		{
			return new SmuVPulseSetup( this );
		}

		public void Associate( ISmuVPulseIntrinsic vPulse )
		{
			Throw.ForNull( vPulse );
			this.vPulse = vPulse;
			this.enabled = true;
		}

		protected override IQualifiedDouble GetPulseBase()
		{
			return this.vPulse == null ? SetupIntrinsic.CreateQualifiedDouble( 0.0, 0.0, false ) : this.vPulse.PulseBase;
		}

		protected override void SetPulseBase( IQualifiedDouble value )
		{
			if( this.vPulse != null )
				this.vPulse.PulseBase = value;
		}

		private ISmuVPulseIntrinsic vPulse;
	}
}
