/*
 * Abstract description of one instrument channel unit: its channel, the slot taken from that
 * channel, a model string supplied by subclasses and a revision string. Each value is exposed both
 * through public members and through the Spa IChannelUnit interface, and both routes return the
 * same objects.
 */
using ExInstAcs = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

using Agilent.B1500.DataModels;
using Ag2900ASetupService = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaService = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using SpaIntrinsicsService = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Base Class
    public abstract class ChannelUnit : Agilent.B1500.InterOpModels.AutoMarshalByRefObject,
        SpaService.IChannelUnit
    {
        // ＣＨＡＮＮＥＬユニットインスタンスの確定的アプローチ
        #region CHANNEL Unit Instance Definitely Approach
        #region Constructor
        protected ChannelUnit()
        {
            // The parameterless form stands for a unit with no real channel. Its empty revision
            // still counts as non-null, so Available reports true.
            this.channel = ExInstAcs.Channel.Null;
            this.revision = string.Empty;
        }

        protected ChannelUnit(ExInstAcs.Channel channel, string revision)
        {
            this.channel = Verify.NotNull(channel);
            this.revision = revision;
        }
        #endregion

        public bool Available
        {
            get
            {
                // Availability rests only on whether a revision was given: null means unavailable,
                // and any string, including an empty one, means available.
                return this.revision == null ? false : true;
            }
        }

        SpaIntrinsicsService.ISlot SpaService.IChannelUnit.Slot
        {
            get
            {
                return this.channel.Slot;
            }
        }

        public ExInstAcs.ModuleSlot Slot
        {
            get
            {
                return this.channel.Slot;
            }
        }

        SpaIntrinsicsService.IChannel SpaService.IChannelUnit.Channel
        {
            get
            {
                return this.channel;
            }
        }

        public ExInstAcs.Channel Channel
        {
            get
            {
                return this.channel;
            }
        }

        public string Model
        {
            get
            {
                return this.GetModel();
            }
        }

        public string Revision
        {
            get
            {
                // Null is reported as an empty string, so this property cannot tell an unavailable
                // unit from one with an empty revision; Available makes that distinction.
                return this.revision == null ?
                    string.Empty : this.revision;
            }
        }

        protected abstract string GetModel();
        #endregion

        private ExInstAcs.Channel channel;
        private string revision;
    }
    #endregion
}
