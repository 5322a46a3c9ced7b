/*
 * Represents an SMU whose traits, decoders and descriptor all come from virtual counterparts. It
 * reports one shared VirtualSmuTraits and builds virtual current and voltage decoders for a given
 * datum descriptor. It also creates a virtual descriptor from a number and reports an empty model
 * string.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary> 不確定なる仮想のSMUオブジェクト
	/// </summary>
	public class VirtualSmu: Smu
	{
		/// <summary>
		/// A single traits instance is shared by every virtual SMU.
		/// </summary>
		private static readonly VirtualSmuTraits traits = new VirtualSmuTraits();

		public VirtualSmu()
		{
		}

		/// <summary> SMUの性能を取得する
		/// </summary>
		public override SmuTraits Traits
		{
			get
			{
				return traits;
			}
		}

		// <summary> 電流データデコーダを生成する
		// </summary>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			return new VirtualSmuImDataDecoder(datumDscr);
		}

		// <summary> 電圧データデコーダを生成する
		// </summary>
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			return new VirtualSmuVmDataDecoder(datumDscr);
		}

		public override SmuDescriptor CreateDescriptor(int number)
		{
			// The number goes straight to SmuDescriptor.CreateVirtual without any check.
			return SmuDescriptor.CreateVirtual(number);
		}

		/// <summary> SMUのモデル番号文字列を取得する
		/// </summary>
		protected override string GetModel()
		{
			// An empty model string, unlike a null one, can be compared or concatenated directly.
			return string.Empty;
		}
	}
}
