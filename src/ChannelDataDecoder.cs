/*
 * Abstract base for turning a raw IEEE 754 data value into a qualified double. It holds the datum
 * descriptor that describes the result and the channel the data came from.
 */
using System;
using Agilent.B1500.DataModels;
using Spa2900A = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Intrinsics2900a = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class ChannelDataDecoder
    {
        #region Constructor
        protected ChannelDataDecoder()
            : this(new DatumDescriptor())
        {
        }

        /// <summary>
        /// Defaults the channel to Channel.Null, the same value the Channel setter substitutes for
        /// null.
        /// </summary>
        protected ChannelDataDecoder(DatumDescriptor datumDscr)
            : this(datumDscr, Intrinsics2900a.Channel.Null)
        {
        }

        protected ChannelDataDecoder(
            DatumDescriptor datumDscr,
            Intrinsics2900a.Channel channel)
        {
            this.datumDscr = Verify.NotNull(datumDscr);
            this.channel = channel;
        }
        #endregion

        #region Properties
        public DatumDescriptor DatumDscr
        {
            get
            {
                return this.datumDscr;
            }
        }

        public Intrinsics2900a.Channel Channel
        {
            get
            {
                return this.channel;
            }
            set
            {
                // Null is replaced by Channel.Null, so code reading Channel, including a
                // subclass's Decode, never sees a null reference.
                this.channel = value == null ?
                    Intrinsics2900a.Channel.Null : value;
            }
        }
        #endregion

        #region Methods
        #region Abstracts
        /// <summary>
        /// Each concrete decoder implements the conversion for its own data kind and can use
        /// DatumDscr and Channel to qualify the decoded value.
        /// </summary>
        public abstract IQualifiedDouble Decode(Intrinsics2900a.DataFmtIEEE754 data);

        public bool CanDecode(byte[] data)
        {
            throw new NotSupportedException("TBI: To Be Implemented");
        }
        #endregion
        #endregion

        #region Field
        private DatumDescriptor datumDscr;
        private Intrinsics2900a.Channel channel;
        #endregion
    }
}
