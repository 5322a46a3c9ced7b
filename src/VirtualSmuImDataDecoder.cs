using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	// <summary> 電流データデコーダ
	// </summary>
	public class VirtualSmuImDataDecoder: SmuMonitorDataDecoder
	{
		// <summary> コンストラクタ
		// </summary>
		public VirtualSmuImDataDecoder()
		{
		}

		/// <summary> コンストラクタ
		/// </summary>
		public VirtualSmuImDataDecoder(DatumDescriptor datumDscr): base(datumDscr)
		{
		}
	}
}
