/*
 * Reports the selector as unavailable and accepts every selector command without doing anything.
 * GetSmuDscrs is the only member that does work: it copies the SMU descriptors of the context
 * configuration's resource map into a new descriptor set.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Summary description for TelbeToSelectorController.
	/// </summary>
	public class SelectorController : Setup, ISelectorController
	{
		public SelectorController(ISetupContext context) : base(context)
		{}

		public bool Available
		{
			// Always false, because GetSelectorAvailability returns false unconditionally.
			get{ return this.GetSelectorAvailability(); }
		}

		public ResourceDescriptorSet GetSmuDscrs()
		{
			ResourceDescriptorSet dscrs = new ResourceDescriptorSet();
			Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptorSet smuDscrs
				= this.Context.Configuration.Map.GetSmuDescriptors();
			
			// Each SMU descriptor is cast to the generic ResourceDescriptor type and added in the
			// map's order, so the result holds every SMU descriptor the map returns.
			for (int i=0; i<smuDscrs.Count; i++)
			{ dscrs.Add((Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceDescriptor)smuDscrs[i]); }

			return dscrs;
		}

		public void Clear()
		{ // do nothing.
		}

		public void Activate()
		{ // do nothing.
		}

		public void Inactivate()
		{ // do nothing.
		}

		public void SwitchToSmu(SelectorChannel ch)
		{ // do nothing.
		}

		public void SwitchToAux(SelectorChannel ch)
		{ // do nothing.
		}

		public void SetSmuFixedFor(SelectorChannel ch, IResourceDescriptor unit)
		{ // do nothing.
		}

		public void SetAuxBasedFor(SelectorChannel ch, IResourceDescriptor unit)
		{ // do nothing.
		}

		public override void SetUp()
		{ // do nothing.
		}

		private bool GetSelectorAvailability()
		{
			return false;
		}
	}
}
