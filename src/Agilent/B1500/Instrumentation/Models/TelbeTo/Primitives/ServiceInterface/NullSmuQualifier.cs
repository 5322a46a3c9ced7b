namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface
{
	/// <summary>
	/// Qualifies a null SMU, one that holds the place of a unit which is not a real SMU, modelled
	/// by NullSmu. Its name is "NullSmu".
	/// </summary>
	public class NullSmuQualifier : SmuQualifier
	{
		/// <summary>
		/// Initializes the qualifier.
		/// </summary>
		public NullSmuQualifier()
			: base("NullSmu")
		{
		}
	}
}
