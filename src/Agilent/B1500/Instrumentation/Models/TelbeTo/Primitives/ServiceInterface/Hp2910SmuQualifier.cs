namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Qualifies an SMU channel of a B2911A, B2912A, B2911B, B2912B or B2910BL, modelled by
	/// Hp2910Smu. Its name is "Hp2910Smu".
	/// </summary>
	public class Hp2910SmuQualifier : SmuQualifier
	{
		/// <summary>
		/// Initializes the qualifier.
		/// </summary>
		public Hp2910SmuQualifier()
			: base("Hp2910Smu")
		{
		}
	}
}
