namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Qualifies a virtual SMU, one that stands for a unit not yet determined, modelled by
	/// VirtualSmu. Its name is "VirtualSmu".
	/// </summary>
	public class VirtualSmuQualifier : SmuQualifier
	{
		/// <summary>
		/// Initializes the qualifier.
		/// </summary>
		public VirtualSmuQualifier()
			: base("VirtualSmu")
		{
		}
	}
}
