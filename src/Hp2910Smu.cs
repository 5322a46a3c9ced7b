using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using ServiceInterface = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// HP2910Smu class
	/// </summary>
	public class Hp2910Smu : Smu, ServiceInterface.IHpSmu
	{
		#region static member
		/// <summary>
		/// All instances share one traits object, so it must not keep any per-unit state.
		/// </summary>
		private static readonly Hp2910SmuTraits traits = new Hp2910SmuTraits();
		#endregion
		
		#region .ctor
		/// <summary>
		/// Default constructor
		/// </summary>
		public Hp2910Smu () : base()
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="channel"></param>
		public Hp2910Smu (Intrinsics.Channel channel) : this(channel, null)
		{
		}
		/// <summary>
		/// Hp2910Smu constructor
		/// </summary>
		/// <param name="channel">channel</param>
		/// <param name="revision">unit revision</param>
		public Hp2910Smu(Intrinsics.Channel channel, string revision)
			: base(channel, revision)
		{
		}
		#endregion

		#region implement ISmu
		/// <summary>
		/// Hide implementation
		/// </summary>
		public override SmuTraits Traits
		{
			get
			{
				return Hp2910Smu.traits;
			}
		}
		#endregion
		
		#region implement virtual member
		/// <summary>
		/// Creates current decoder
		/// </summary>
		/// <param name="datumDscr">datum descriptor</param>
		/// <returns>SMU monitor data decoder</returns>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DataModels.DatumDescriptor datumDscr)
		{
			// The decoder is bound to this unit's channel; the reader matches decoders to replies
			// by that channel's number.
			return new HpSmuImDataDecoder(this.Channel, datumDscr);
		}
		
		/// <summary>
		/// Creates voltage decoder.
		/// </summary>
		/// <param name="datumDscr"></param>
		/// <returns>SMU monitor data decoder</returns>
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DataModels.DatumDescriptor datumDscr)
		{
			return new HpSmuVmDataDecoder(this.Channel, datumDscr);
		}
		
		/// <summary>
		/// Creates descriptor.
		/// </summary>
		/// <param name="number"></param>
		/// <returns>Smu descriptor</returns>
		public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
		{
			return ServiceInterface.SmuDescriptor.CreateHp2910(number);
		}
		#endregion
		
		protected override string GetModel()
		{
			// This model string is shared by every model that Collect accepts.
			return "B2910";
		}
	}
}
