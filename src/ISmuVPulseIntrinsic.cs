using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This gives only the pulse base level. It is a voltage, to match the voltage-source family.
	/// </summary>
	public interface ISmuVPulseIntrinsic
	{

		/// <summary>
		/// Gets or sets the source of the base.
		/// </summary>
		IQualifiedDouble PulseBase { get; set; }
	}
}
