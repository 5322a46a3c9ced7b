namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Qualifies an SMU channel of a B2901A, B2902A, B2901B, B2902B or B2901BL, modelled by
	/// HpSmu. Its name is "HpSmu".
	/// </summary>
	public class HpSmuQualifier : SmuQualifier
	{
		/// <summary>
		/// Initializes the qualifier.
		/// </summary>
		public HpSmuQualifier()
			: base("HpSmu")
		{
		}
	}
}
