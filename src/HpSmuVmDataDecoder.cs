using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>Decodes the data from SMU voltage monitor shape in a measurement for the B2900A.</summary>
	public class HpSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        /// <summary>Default constructor</summary>
		public HpSmuVmDataDecoder()
        {}

        /// <summary>Constructor for specifying the DatumDescriptor in data.</summary>
        /// <param name="datumDscr">DatumDescriptor in data.</param>
		public HpSmuVmDataDecoder(DatumDescriptor datumDscr)
            : base(datumDscr)
        {}

        /// <summary>Constructor for specifying the DatumDescriptor and the channel in data.</summary>
        /// <param name="channel">Channel in data.</param>
        /// <param name="datumDscr">DatumDescriptor in data.</param>
        public HpSmuVmDataDecoder(Channel channel, DatumDescriptor datumDscr)
            : base(datumDscr)
        {
            // Only the descriptor goes to the base constructor; the channel is assigned
            // afterwards, so the base never sees it during construction.
            Channel = channel;
        }
    }
}
