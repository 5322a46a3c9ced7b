using System;
using System.Collections;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// This class represents a reader of measurement data in binary format.
    /// </summary>
    public class DataFmtIEEE754Reader : Spa.Primitives.IChannelDataReader
    {
        /// <summary>
        /// Represents delegate interface type that notifies that abort of polling.
        /// </summary>
        public delegate bool IsAbortedDelegate();

        // Constructor
        /// <summary>
        /// Create a reader of measurement data.
        /// </summary>
        /// <param name="readers">The response readers.</param>
        /// <param name="writers">The command writers.</param>
        /// <param name="decoders">The measurement data decoders.</param>
        public DataFmtIEEE754Reader(IResponseReader[] readers, ICommandWriter[] writers, params ChannelDataDecoder[] decoders)
        {
            this.readers = (IResponseReader[])Verify.ContainsNoNull(readers);
            this.writers = (ICommandWriter[])Verify.ContainsNoNull(writers);
            this.decoders = (ChannelDataDecoder[])Verify.ContainsNoNull(decoders);

            this.datumDscrs = new DatumDescriptorSet();
            this.channels = new ArrayList();
            for (int i = 0; i < this.decoders.Length; ++i)
            {
                // Null decoders take up no descriptor and poll no channel.
                if (!(this.decoders[i] is NullChannelDataDecoder))
                {
                    DatumDescriptor datumDscr = this.decoders[i].DatumDscr;
                    try
                    {
                        this.datumDscrs.Add(datumDscr);
                        // Only voltage and current decoders add a channel to poll; a time decoder
                        // only contributes a descriptor. Each channel is listed once even when it
                        // has both a voltage and a current decoder.
                        if ((datumDscr.Unit == PhysicalUnit.Voltage) || (datumDscr.Unit == PhysicalUnit.Current))
                        {
                            if (this.channels.IndexOf(this.decoders[i].Channel) < 0)
                            {
                                this.channels.Add(this.decoders[i].Channel);
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // DatumDescriptorSet.Add signals a name clash with ArgumentException; it
                        // is rethrown as a duplicate-name error.
                        throw new Spa.Primitives.ServiceInterface.DuplicateDataNameException(datumDscr.Name);
                    }
                }
            }

            this.dataEnded = false;
            this.bTimeoutOnReading = false;
            this.IsAborted = null;

            // Initialize
            foreach (ICommandWriter writer in writers)
            {
                // Every writer gets the format setup at construction, before any Read, so that
                // replies arrive in the binary layout that Read decodes.
                writer.Write(new Intrinsics.FormElemSens());
                writer.Write(new Intrinsics.FormData());
                writer.Write(new Intrinsics.FormBordSwap());
            }
        }

        // Properties
        /// <summary>
        /// Gets a reference to datumDscrs
        /// </summary>
        public IDatumDescriptorSet DatumDscrs
        {
            get { return this.datumDscrs; }
        }
        /// <summary>
        /// Gets a reference to a value indicating whether wether data reading was ended.
        /// </summary>
        public bool DataEnded
        {
            get { return this.dataEnded; }
        }

        // Methods
        /// <summary>
        /// Clears the value indicating whether data reading was ended.
        /// </summary>
        public void ClearDataEnded()
        {
            this.dataEnded = false;
            this.bTimeoutOnReading = false;
        }
        /// <summary>
        /// Creates array of datum descriptor.
        /// </summary>
        /// <returns>array of datum descriptor</returns>
        public DatumDescriptorSet CloneDatumDscrs()
        {
            return this.datumDscrs.Clone();
        }
        /// <summary>
        /// Reads measurement data.
        /// </summary>
        /// <param name="timeout">The timeout ms.</param>
        /// <param name="buffer">An array representing identifiable data transfer buffer.</param>
        /// <param name="offset">The offset to start of the buffer.</param>
        /// <returns>The number of data reading. Return -1 when there is no next data because of that all data are already read.</returns>
        public int Read(int timeout, IQualifiedDouble[] buffer, int offset)
        {
            bool bFirstTime = false;

            if (this.dataEnded)
            {
                return -1;
            }

            // A reply still pending from a channel after the first is taken and dropped, so that
            // every channel is queried again from the first one.
            if (this.bTimeoutOnReading && (this.timeoutChannelIndex > 0))
            {
                Intrinsics.Channel pending = (Intrinsics.Channel)this.channels[this.timeoutChannelIndex];
                this.readers[pending.FrameIndex].ReadAsDataFmtIEEE754(timeout);
                this.bTimeoutOnReading = false;
            }

            Intrinsics.DataFmtIEEE754[] values = null;
            Intrinsics.SensDataQ command = new Intrinsics.SensDataQ();
            foreach (Intrinsics.Channel ch in this.channels)
            {
                // The frame index selects both the writer and the reader, so the two arrays must
                // be parallel and indexed by frame.
                int readerNo = ch.FrameIndex;
                ICommandWriter writer = this.writers[readerNo];
                IResponseReader reader = this.readers[readerNo];

                // Only the last two digits of the channel number are sent, e.g. channel 102 is
                // queried as 2 on its own frame.
                command.Channel = new Intrinsics.ChannelWithFrame(readerNo, ch.Number % 100, ch.Slot);
                command.Count = 1;
                // After a timeout the query is not written again; the next Read waits on the reply
                // that is still pending from the earlier query.
                if (!this.bTimeoutOnReading)
                {
                    writer.Write(command);
                }
                this.bTimeoutOnReading = false;

                try
                {
                    values = reader.ReadAsDataFmtIEEE754(timeout);
                    this.bTimeoutOnReading = false;
                }
                catch (Bus.ServiceInterface.TimeoutException to)
                {
                    this.bTimeoutOnReading = true;
                    this.timeoutChannelIndex = this.channels.IndexOf(ch);
                    throw to;
                }

                // Assignment, not comparison: a null reply both marks the data as ended and makes
                // this and every later Read return -1.
                if (this.dataEnded = (values == null))
                {
                    this.bTimeoutOnReading = false;
                    return -1;
                }

                for (int i = 0; i < this.decoders.Length; ++i)
                {
                    if (!(this.decoders[i] is NullChannelDataDecoder))
                    {
                        // The reply layout is read as voltage in element 0, current in element 1
                        // and time in element 2. The time is taken only from the first channel
                        // that is polled.
                        if (this.decoders[i].DatumDscr.Unit == PhysicalUnit.Time)
                        {
                            if (!bFirstTime)
                            {
                                IQualifiedDouble timeStamp = this.decoders[i].Decode(values[2]);
                                if (double.IsNaN(timeStamp.Value) == true)
                                {
                                    // A NaN value returns 0 at once, leaving the buffer partly
                                    // filled from offset, and nothing marks the sample as ended.
                                    return 0;
                                }
                                buffer[offset++] = timeStamp;
                                bFirstTime = true;
                            }
                        }
                        else if (this.decoders[i].Channel.Number == ch.Number)
                        {
                            if (this.decoders[i].DatumDscr.Unit == PhysicalUnit.Voltage)
                            {
                                IQualifiedDouble voltage = this.decoders[i].Decode(values[0]);
                                if (double.IsNaN(voltage.Value) == true)
                                {
                                    return 0;
                                }
                                buffer[offset++] = voltage;
                            }
                            else if (this.decoders[i].DatumDscr.Unit == PhysicalUnit.Current)
                            {
                                IQualifiedDouble current = this.decoders[i].Decode(values[1]);
                                if (double.IsNaN(current.Value) == true)
                                {
                                    return 0;
                                }
                                buffer[offset++] = current;
                            }
                        }
                    }
                }
            }
            // On success, returns the total descriptor count rather than the number of entries
            // written.
            return this.datumDscrs.Count;
        }
        /// <summary>
        /// Reads measurement data.
        /// </summary>
        /// <param name="timeout">The timeout ms.</param>
        /// <param name="buffer">An array representing identifiable data transfer buffer.</param>
        /// <param name="offset">The offset to start of the buffer.</param>
        /// <returns>The number of data reading. Return -1 when there is no next data because of that all data are already read.</returns>
        /// <exception cref="Bus.ServiceInterface.TimeoutException">The timeout period elapsed.</exception>
        public int Read(int timeout, IQualifiedDouble[][] buffer, int offset)
        {
            int result = 0;
			for (int i = 0; i < buffer.Length; ++i)
			{
				try
				{
					// Each row is read in full with the same offset; the return value is the count
					// from the last row.
					if ((result = this.Read(timeout, buffer[i], offset)) < 0)
					{
						return -1;
					}
				}
				catch (Bus.ServiceInterface.TimeoutException toe)
				{
					if (this.IsAborted == null)
					{
						// With no abort callback set, a timeout reaches the caller.
						throw toe;
					}
					if (this.IsAborted())
					{
						return -1;
					}
					// Retries the same row after a timeout; this loops until data arrives or
					// IsAborted returns true.
					--i;
				}
			}
			return result;
        }

        // Fields
        private readonly IResponseReader[] readers;
        private readonly ICommandWriter[] writers;
        private readonly ChannelDataDecoder[] decoders;
        private readonly DatumDescriptorSet datumDscrs;

        // thread safe variable
        private volatile bool dataEnded;

        private readonly ArrayList channels;

        private volatile bool bTimeoutOnReading;
        private volatile int timeoutChannelIndex;
        public IsAbortedDelegate IsAborted;
    }
}
