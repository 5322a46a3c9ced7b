using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Specifies the traits of a virtual SMU, one that stands for an SMU of the family before the model is known.
	/// </summary>
	/// <remarks>
	/// A virtual SMU offers the widest capabilities of the family, those of <see cref="Hp2910SmuTraits"/>
	/// (the 10 nA range and the finest resolutions), so that a setup made for it fits every model.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class VirtualSmuTraits : Hp2910SmuTraits
	{
		/// <summary>
		/// The qualifier of a virtual SMU.
		/// </summary>
		private static readonly VirtualSmuQualifier qualifier = new VirtualSmuQualifier();

		/// <summary>
		/// Initializes a new instance of the VirtualSmuTraits class.
		/// </summary>
		public VirtualSmuTraits()
		{
		}

		/// <summary>
		/// Gets the qualifier of the SMU.
		/// </summary>
		public override SmuQualifier Qualifier
		{
			get
			{
				return qualifier;
			}
		}
	}
}
