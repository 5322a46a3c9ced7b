using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	// <summary> 電圧データデコーダ
	// </summary>
	public class VirtualSmuVmDataDecoder: SmuMonitorDataDecoder
	{
		// <summary> コンストラクタ
		// </summary>
		public VirtualSmuVmDataDecoder()
		{
		}

		/// <summary> コンストラクタ
		/// </summary>
		public VirtualSmuVmDataDecoder(DatumDescriptor datumDscr): base(datumDscr)
		{
		}
	}
}
