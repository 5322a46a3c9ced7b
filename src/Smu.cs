using System;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using ServiceInterface = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// SMU
	/// </summary>
	public abstract class Smu : ChannelUnit, ServiceInterface.ISmu
	{
		#region .ctor
		/// <summary>
		/// Constructor
		/// </summary>
		protected Smu()
		{
			this.boundVsRange = null;
		}
	
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <param name="revision">unit revision</param>
		protected Smu(Intrinsics.Channel channel, string revision) :
			base(channel, revision)
		{
			this.boundVsRange = null;
		}
		#endregion

		#region override
		/// <summary>
		/// Hide implementation.
		/// </summary>
		public abstract SmuTraits Traits
		{
			get;
		}
		#endregion
		
		#region implement IForceVsRange
		private Intrinsics.SmuVsRange boundVsRange;
		
		/// <summary>
		/// Confines VS range.
		/// </summary>
		/// <param name="ranging"></param>
		/// <param name="maximum"></param>
		public void ConfineVsRange(Intrinsics.SmuVsRanging ranging, double maximum)
		{
			try
			{
				// A ranging and maximum pair that Traits rejects with ArgumentException clears the
				// bound range instead of throwing, so an earlier bound does not survive.
				this.boundVsRange = this.Traits.GetVsRange(ranging, maximum);
			}
			catch (System.ArgumentException)
			{
				this.boundVsRange = null;
			}
		}
		#endregion

		#region virtual member
		/// <summary>
		/// Create decoder for current
		/// </summary>
		/// <param name="datumDscr"></param>
		/// <returns>SMU monitor data decoder</returns>
		public abstract SmuMonitorDataDecoder CreateImDataDecoder(DataModels.DatumDescriptor datumDscr);
		
		/// <summary>
		/// Create decoder for voltage
		/// </summary>
		/// <param name="datumDscr"></param>
		/// <returns>SMU monitor data decoder</returns>
		public abstract SmuMonitorDataDecoder CreateVmDataDecoder(DataModels.DatumDescriptor datumDscr);
		#endregion

		#region helper member
		/// <summary>
		/// Create current decoder.
		/// </summary>
		/// <returns>current decoder</returns>
		public SmuMonitorDataDecoder CreateImDataDecoder()
		{
			// Descriptor 0 only supplies the default datum name, and the cast needs
			// CreateDescriptor to return a SpaSmuDescriptor. Subclasses choose the concrete
			// decoder type.
			return this.CreateImDataDecoder(new DataModels.DatumDescriptor(((Spa.Primitives.ServiceInterface.SpaSmuDescriptor)this.CreateDescriptor(0)).IName));
		}
		/// <summary>
		/// Create voltage decoder.
		/// </summary>
		/// <returns>voltage decoder</returns>
		public SmuMonitorDataDecoder CreateVmDataDecoder()
		{
			// Same as the current decoder, but using the voltage name.
			return this.CreateVmDataDecoder(new DataModels.DatumDescriptor(((Spa.Primitives.ServiceInterface.SpaSmuDescriptor)this.CreateDescriptor(0)).VName));
		}
		#endregion
		
		#region implement ISmu
		/// <summary>
		/// Creates descriptor
		/// </summary>
		/// <param name="number"></param>
		/// <returns>Smu descriptor</returns>
		public abstract ServiceInterface.SmuDescriptor CreateDescriptor(int number);
		#endregion
	}
}
