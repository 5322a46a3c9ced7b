/*
 * Placeholder decoder whose Decode returns null for any input. The IV sweep monitor setup uses it
 * for time-stamp slots after the first.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class NullChannelDataDecoder : ChannelDataDecoder
    {
        public NullChannelDataDecoder()
        {
        }

        public override IQualifiedDouble Decode(DataFmtIEEE754 data)
        {
            return null;
        }
    }
}
