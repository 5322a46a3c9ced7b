namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	/// <summary>
	/// Tells the kind of an SMU; setups create an SMU model of the matching kind by testing the
	/// qualifier's type.
	/// </summary>
	public interface ISmuQualifier
	{
	}
}
