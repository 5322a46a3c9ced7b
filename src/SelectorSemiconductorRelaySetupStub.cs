/*
 * Provides a semiconductor relay setup that is never enabled. Both channels report the default
 * relay state, their setters discard the value, and SetUp only evaluates GetEnabled, which returns
 * false. Candidates exposes the relay state set.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Summary description for SelectorSemiconductorRelaySetupStub.
	/// </summary>
	public class SelectorSemiconductorRelaySetupStub: Setup
										, ISelectorSemiconductorRelaySetup
	{
		public SelectorSemiconductorRelaySetupStub() : this(new NullSetupContext())
		{}

		public SelectorSemiconductorRelaySetupStub(ISetupContext context) : base(context)
		{}

		protected SelectorSemiconductorRelaySetupStub(SelectorSemiconductorRelaySetupStub x) : base(x)
		{}
    
		public bool Enabled
		{
			get{ return GetEnabled(); }
		}
    
		public virtual IDescriptor Channel1
		{
			get{ return GetChannel1(); }
			// The assigned value is discarded, so the getter still returns the default state
			// afterwards.
			set{ }
		}
    
		public virtual IDescriptor Channel3
		{
			get{ return GetChannel3(); }
			set{ }
		}
    
		public IDescriptorSet Candidates
		{
            // Returns the shared state set itself, not a copy.
            get { return SemiconductorRelayState.Set; }
		}
    
		public override object Clone()
		{
			// Carries no state of its own, so a fresh instance built from this one is a full copy.
			return new SelectorSemiconductorRelaySetupStub(this);
		}
    
		public override void SetUp()
		{ GetEnabled(); }

		private bool GetEnabled()
		{ return false; }
    
		private IDescriptor GetChannel1()
		{ return SemiconductorRelayState.Default; }
    
		private void SetChannel1(IDescriptor value)
		{ }
    
		private IDescriptor GetChannel3()
		{ return SemiconductorRelayState.Default; }
    
		private void SetChannel3(IDescriptor value)
		{ }
	}
}
