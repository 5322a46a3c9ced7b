/*
 * Implements the Spa unit translator by parsing a unit string into an SMU descriptor through
 * SmuDescriptor.Parse.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class UnitTranslator: Spa.Primitives.IUnitTranslator
	{
		public Generic.Primitives.ServiceInterface.ResourceDescriptor Translate(string unit)
		{
			return SmuDescriptor.Parse(unit);
		}
	}
}
