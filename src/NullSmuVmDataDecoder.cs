using Agilent.B1500.DataModels;
using ServiceInterface = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// NullSmuVmDataDecoder class
	/// </summary>
	public class NullSmuVmDataDecoder : SmuMonitorDataDecoder
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public NullSmuVmDataDecoder()
			: base()
		{
		}

		/// <summary>
		/// NullSmuVmDataDecoder constructor
		/// </summary>
		/// <param name="datumDscr">datum descriptor</param>
		public NullSmuVmDataDecoder(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
		}
	}
}
