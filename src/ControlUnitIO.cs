/*
 * Serializes all traffic to one instrument behind a reentrant mutex, and keeps status and error
 * reporting running while it does. Each read first calls PollForMav, which polls the status byte
 * and waits on the message-available event until output is ready. DispatchSrq is reached from both
 * that polling and the device's SRQ event. It raises ErrorOccurred on a background delegate, and
 * ErrorUnhandled when no handler beyond the built-in fallback exists. Outgoing commands can be
 * buffered between OpenQueue and FlushQueue. Static timer and flag state, shared by every
 * instance, delays a licence check that AssertOnline runs once the timer has fired.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections;
using Agilent.B1500.License;
using Agilent.B1500.License.ServiceInterface;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using IAsciiCommand = Agilent.B1500.Instrumentation.Models.Generic.Intrinsics.IAsciiCommand;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class ControlUnitIO : IControlUnitIO
	{
        /// <summary>
        /// Milliseconds, used by ClearError as the read timeout for each error-queue reply.
        /// </summary>
        public const int DefaultErrorQueryTimeout = 10000;
        /// <summary>
        /// Milliseconds, passed to Timer.Change as both due time and period; 7200000 ms is two
        /// hours.
        /// </summary>
        private const int LICENSE_AUTHENTICATION_DELAY = 7200000;
        /// <summary>
        /// Milliseconds; every write and every constructor-time query swaps this into io.Timeout
        /// and restores the old value afterwards.
        /// </summary>
        private const int DefaultWriteTimeout  = 10000;

        /// <summary>
        /// Upper bound for the doubling wait step in PollForMav: 1, 2, 4, 8, 16, 32, then 64 ms.
        /// </summary>
        private readonly static TimeSpan mavPollingMaxSpan = TimeSpan.FromMilliseconds(64);
        /// <summary>
        /// Default wait for LockContext() before it reports a timeout.
        /// </summary>
        private readonly static TimeSpan lockContextTimeout = TimeSpan.FromSeconds(10);

        private static Abor ab;
        private static readonly SystErrQ systErrQ = new SystErrQ();
        private IDeviceIO io;
        /// <summary>
        /// A Mutex is reentrant for its owning thread, so public methods that already hold it can
        /// call other locking methods, such as ClearError calling ReadCsvAsStringArray.
        /// </summary>
        private Mutex ioMutex;
        /// <summary>
        /// Counts 1 of 1, so only one Context can be held at a time; it is separate from ioMutex
        /// and does not block single reads or writes.
        /// </summary>
        private Semaphore contextLock;
        /// <summary>
        /// Holds one entry per SRQ notice still running; entries are added in DispatchSrq and
        /// removed in EndSrqNotice, and only the count is used.
        /// </summary>
        private Queue srq;
        private object srqNotice;
        /// <summary>
        /// Signalled while the last dispatched status byte reported data in the output buffer, and
        /// reset otherwise; PollForMav waits on it.
        /// </summary>
        private ManualResetEvent mav;
        /// <summary>
        /// Each event field starts with a static no-op handler so it is non-null for lock and
        /// GetInvocationList.
        /// </summary>
        private EventHandler interlockOpened;
        private EventHandler errorOccurred;
        private EventHandler errorUnhandled;
        private SystLfrQR systLfrQR;
        /// <summary>
        /// Commands held while queueIndex is QueueIndex.Opening; FlushQueue writes them in
        /// insertion order.
        /// </summary>
        private CommandCollection commandQueue;
        /// <summary>
        /// Holds QueueIndex.Opening or QueueIndex.Closing and decides whether Enqueue buffers or
        /// writes at once.
        /// </summary>
        private int queueIndex;
        private int numberOfChannels;
        /// <summary>
        /// Shared by all instances and created once, dormant with infinite due time, until Enqueue
        /// starts it on an :INIT command; tmCallback disposes it and sets it back to null.
        /// </summary>
        private static System.Threading.Timer tmLicense =null;
        /// <summary>
        /// Set once the licence timer has been started, so a later :INIT does not restart it.
        /// </summary>
        private static bool bLicenseTimer = false;
        /// <summary>
        /// Set only when a licence feature claim succeeds; while false, AssertOnline repeats the
        /// check.
        /// </summary>
        private static bool bAuthenticated = false;
                
		/// <summary>
		/// Construction talks to the device: it queries line frequency and channel count,
		/// subscribes to SRQ, and writes the status enables, closing the wait handles again if any
		/// of those steps throws.
		/// </summary>
		public ControlUnitIO(IDeviceIO io)
        {
			if(io == null)
			{
				throw new ArgumentNullException();
			}
            this.io = io;
            this.ioMutex = new Mutex();
            this.contextLock = new Semaphore(1, 1);
            this.srq = new Queue();
            this.srqNotice = new object();
            this.mav = new ManualResetEvent(false);
            interlockOpened = new EventHandler(IntlkFallback);
            errorOccurred = new EventHandler(ErrorFallback);
            errorUnhandled = new EventHandler(ErrorHandlingFallback);
            this.commandQueue = new CommandCollection();
            // New instances start with the queue closed, so Enqueue writes commands directly until
            // OpenQueue is called.
            this.queueIndex = (int)QueueIndex.Closing;
            try
            {
                // These queries use the raw io before the SRQ handler is attached, so no status
                // dispatching runs during them.
                this.systLfrQR = ControlUnitIO.QueryLineFrequency(this.io);
                this.numberOfChannels = ControlUnitIO.QueryNumberOfChannels(this.io);
                // Any count above one selects a two-channel abort command; otherwise it covers
                // only Ch1.
                if (this.numberOfChannels > 1)
                {
                    ControlUnitIO.ab = new Abor(new ChannelCollection(new Channel[] { Channel.Ch1, Channel.Ch2 }));
                }
                else
                {
                    ControlUnitIO.ab = new Abor(new ChannelCollection(new Channel[] { Channel.Ch1 }));
                }
            }
            catch (Exception e)
            {
                mav.Close();
                contextLock.Close();
                ioMutex.Close();
                throw e;
            }
            // Subscribed before Preset, so SRQs caused by the enable writes are already
            // dispatched.
            this.io.SrqAsserted += new SrqEventHandler(HandleSrq);
            try
            {
                Preset(this.io);
            }
            catch (Exception e)
            {
                this.io.SrqAsserted -= new SrqEventHandler(HandleSrq);
                mav.Close();
                ioMutex.Close();
                throw e;
            }
            // Timer is created once per process with Timeout.Infinite for due time and period, so
            // it does nothing until Enqueue calls Change.
            if (tmLicense == null)
                tmLicense = new System.Threading.Timer(tmCallback, this, System.Threading.Timeout.Infinite,System.Threading.Timeout.Infinite);
		}
        #region Events

        /// <summary>
        /// Add and remove lock on the current delegate and combine with the fallback already in the
        /// list, so the fallback stays first in every invocation list.
        /// </summary>
        public event EventHandler InterlockOpened { add { lock (interlockOpened) { interlockOpened += value; } } remove { lock (interlockOpened) { interlockOpened -= value; } } }
        public event EventHandler ErrorOccurred { add { lock (errorOccurred) { errorOccurred += value; } } remove { lock (errorOccurred) { errorOccurred -= value; } } }
        public event EventHandler ErrorUnhandled { add { lock (errorUnhandled) { errorUnhandled += value; } } remove { lock (errorUnhandled) { errorUnhandled -= value; } } }

        #endregion

        #region Properties

        /// <summary>
        /// Reads come from the cached reply when present; setting writes the new value and then
        /// re-queries, so the cache reflects what the device reports, not what was requested.
        /// </summary>
        public SystLfr.Frequencies LineFrequency
        {
            get
            {
                return GetLineFrequency();
            }

            set
            {
                SetLineFrequency(value);
                systLfrQR = QueryLineFrequency(io);
            }
        }


        /// <summary>
        /// Lazily re-queries the device when the cache was cleared by SetLineFrequency or by a
        /// failed re-query.
        /// </summary>
        private SystLfr.Frequencies GetLineFrequency()
        {
            if (systLfrQR != null)
            {
                return systLfrQR.Frequency;
            }
            else
            {
                return (systLfrQR = QueryLineFrequency(io)).Frequency;
            }
        }

        private void SetLineFrequency(SystLfr.Frequencies value)
        {
            this.ioMutex.WaitOne();
            try
            {
                SystLfr cmd = new SystLfr();
                cmd.Frequency = value;
                this.Write(cmd.ToCommandString());
                // Cache is cleared right after the write, so if the following re-query throws, the
                // next get queries again.
                systLfrQR = null;
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare equal on the same
        /// target and method; the io is closed last, after the handles.
        /// </summary>
        public void Close()
        {
            io.SrqAsserted -= new SrqEventHandler(HandleSrq);
            mav.Close();
            contextLock.Close();
            ioMutex.Close();
            io.Close();
        }
        
        /// <summary>
        /// Authentication runs only after the licence timer was started by an :INIT, has fired and
        /// set tmLicense to null, and no earlier check succeeded; otherwise this does nothing.
        /// </summary>
        public void AssertOnline()
        {
            if (bLicenseTimer)
             if (bAuthenticated == false)
                if (tmLicense == null)
                    authenticateLicense();
        }

        /// <summary>
        /// Device clear can reset the status enables, so Preset writes them again while the mutex
        /// is still held.
        /// </summary>
        public void Clear()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.io.Clear();
                ControlUnitIO.Preset(this.io);
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Waits one second before sending the reset command; Preset sits in a finally so the SRQ
        /// and event-status enables are rewritten even if the reset write throws.
        /// </summary>
        public void Reset()
        {
            this.ioMutex.WaitOne();
            try
            {
                try
                {
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                    this.Write(new Rst().ToCommandString());
                }
                finally
                {
                    Preset(io);
                }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public void ClearBuffer()
        {
        }
        
        /// <summary>
        /// Repeats the error query until a reply with code 0 comes back, so an empty error queue
        /// costs one round trip, and then sends the clear-status command.
        /// </summary>
        public void ClearError()
        {
            this.ioMutex.WaitOne();
            try
            {
                do
                { this.Write(systErrQ); }
                while (SystErrQR.Parse(this.ReadCsvAsStringArray(DefaultErrorQueryTimeout)).Code != 0);
                this.Write(new Cls().ToCommandString());
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
public bool WaitForIssue(TimeSpan timeout)
{
	throw new NotSupportedException("TBI: To Be Implemented");
}
        
        /// <summary>
        /// Only a device clear is sent here; the abort command built in the constructor is not
        /// written.
        /// </summary>
        public void WriteAb()
        {
            this.ioMutex.WaitOne();
            try
            {
                io.Clear();
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public void ThrowPseudoTimeoutException()
        {
            this.io.ThrowTimeoutException();
        }
        
        /// <summary>
        /// The cast makes a null command throw NullReferenceException, which is rethrown as
        /// ArgumentNullException; a command that is not an IAsciiCommand throws
        /// InvalidCastException instead.
        /// </summary>
        public void Write(ICommand command)
        {
            this.ioMutex.WaitOne();
            try
            {
				this.Write(((IAsciiCommand)command).ToCommandString());
            }
			catch(NullReferenceException)
			{
				throw new ArgumentNullException();
			}
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public void Write(ICommand command, int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
				this.Write(((IAsciiCommand)command).ToCommandString(), timeout);
			}
			catch(NullReferenceException)
            {
                throw new ArgumentNullException();
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Discards buffered commands without sending them and returns Enqueue to immediate writes.
        /// </summary>
        public void ResetQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.commandQueue.Clear();
                this.queueIndex = ControlUnitIO.QueueIndex.Closing;
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Any commands still buffered are dropped before buffering starts again.
        /// </summary>
        public void OpenQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.commandQueue.Clear();
                this.queueIndex = ControlUnitIO.QueueIndex.Opening;
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Buffered commands are neither sent nor cleared here; they stay until FlushQueue,
        /// OpenQueue or ResetQueue.
        /// </summary>
        public void CloseQueue()
        {
            ioMutex.WaitOne();            
            try
            {
                this.queueIndex = ControlUnitIO.QueueIndex.Closing;
            }
            finally {ioMutex.ReleaseMutex();}
        }

        /// <summary>
        /// Check Redistribution feature or Install-Base's Entitlement Key. If neither were found, the Control Unit cannot support Online Operation.
        /// </summary>
        private void authenticateLicense()
        {
            // Each name is tried in order, and the first successful claim ends the check.
            string[] keyName = {
                "extensionSupportB1505A", 
                "extensionUpdateB1505A", 
                "extensionSupportB1500A", 
                "extensionUpdateB1500A", 
                "extensionSupportE5270B", 
                "extensionUpdateE5270B",
                "extensionSupportB2901A", 
                "extensionUpdateB2901A", 
                "extensionSupportB2902A", 
                "extensionUpdateB2902A", 
                "extensionSupportB2911A", 
                "extensionUpdateB2911A", 
                "extensionSupportB2912A", 
                "extensionUpdateB2912A",
                "extensionSupportB2901BL", 
                "extensionUpdateB2901BL", 
                "extensionSupportB2901B", 
                "extensionUpdateB2901B", 
                "extensionSupportB2902B", 
                "extensionUpdateB2902B", 
                "extensionSupportB2910BL", 
                "extensionUpdateB2910BL",
                "extensionSupportB2911B", 
                "extensionUpdateB2911B",
                "extensionSupportB2912B", 
                "extensionUpdateB2912B"};

            StringBuilder sb = new StringBuilder();
            string delim = string.Empty;
            for (int i = 0; i < keyName.Length; ++i)
            {
                // For Install-Base or Redistribution
                try
                {
                    // The claimed feature is disposed at once; only a successful Claim matters,
                    // and it sets bAuthenticated for every instance.
                    using (IFeature feature = Feature.Claim(LicenseServiceProvider.CreateFeatureDescriptor(keyName[i])))
                    {
                        bAuthenticated = true;
                        return;
                    }
                }
                catch (FunctionNotLicensedException fe)
                {
                    // Names of failed features are joined with " / " and later become the message
                    // of the exception thrown below.
                    sb.Append(delim).Append(fe.Feature);
                    delim = " / ";
                }
            }

            // For Product Support Software legacy
            foreach (ControlUnitIO cuio in Setup.GlobalContext.Cuios)
            {
                // When no feature claim succeeded, each control unit in the global context must
                // pass this identification and option check, or the exception is thrown.
                cuio.Write(new IdnQ());
                cuio.io.ListSeparator = ','.ToString();
                // Reads the comma-separated identification reply straight from the io, without
                // PollForMav.
                IdnQR idnQr = IdnQR.Parse(cuio.io.ReadListAsStringArray());
                double ver = 0.0d;
                // The first three characters of the revision are parsed as a number, e.g. "2.5"
                // gives 2.5, which passes; a revision shorter than three characters makes
                // Substring throw.
                if (Double.TryParse(idnQr.Revision.Substring(0, 3), out ver) && ver > 2.0)
                {
                    cuio.Write(new OptQ());
                    OptQR optQr = OptQR.Parse(cuio.ReadAsString());
                    // Array.IndexOf returns -1 when the option is missing, so that case throws.
                    if (0 > Array.IndexOf<string>(optQr.Options, "SWS"))
                    {
                        // Passing this legacy path does not set bAuthenticated, so later
                        // AssertOnline calls run the whole check again.
                        throw new FunctionNotLicensedException(sb.ToString(), "Online Operation for B2900");
                    }
                }
                else
                {
                    throw new FunctionNotLicensedException(sb.ToString(), "Online Operation for B2900");
                }
            }
        }


        // FLUSH A QUEUE
        // Send all the commands contained in a queue using the I/O control and clear
        // the queue. This method is used by a command module while it is processing
        // a setting command.

        public void FlushQueue()
        {
            // Writes every queued command in order, then empties the queue; an empty queue writes
            // nothing and leaves queueIndex unchanged.
            this.ioMutex.WaitOne();
            try
            {
                if (commandQueue.Count != 0)
                {
                    for (int i = 0; i < commandQueue.Count; i++ )
                    {
                        this.Write(((IAsciiCommand)commandQueue[i]).ToCommandString());
                    }
                    commandQueue.Clear();
                    // After a flush the queue stays open, so later Enqueue calls keep buffering
                    // until CloseQueue or ResetQueue.
                    queueIndex = ControlUnitIO.QueueIndex.Opening;
                }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Returns false when the command was written at once because the queue is closed, and true
        /// when it was buffered.
        /// </summary>
        public bool Enqueue(ICommand command)
        {
            this.ioMutex.WaitOne();
            try
            {
                if (command == null)
                {
                    throw new ArgumentNullException();
                }

                // For driver ver. 2.3.X 
                if ((bLicenseTimer == false) && (tmLicense != null))
                {
                    if (((IAsciiCommand)command).PeekMnemonic() == ":INIT")
                    {
                        bLicenseTimer = true;
                        tmLicense.Change(LICENSE_AUTHENTICATION_DELAY, LICENSE_AUTHENTICATION_DELAY);
                    }
                }

                // In closed mode the command bypasses commandQueue, so it is sent ahead of
                // anything still buffered.
                if (this.queueIndex == (int)QueueIndex.Closing)
                {
                    this.Write(((IAsciiCommand)command).ToCommandString());
                    return (false);
                }

                this.commandQueue.Add(command);
            }
            finally { this.ioMutex.ReleaseMutex(); }

            return (true);
        }
        
        public int ReadAsInt()
        {
            this.ioMutex.WaitOne();
            try
            {
                // The read starts only after PollForMav sees the output-buffer bit; otherwise
                // PollForMav raises a timeout using the current io timeout.
                PollForMav(this.io.Timeout);
                return (this.io.ReadAsInt());
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public int ReadAsInt(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                // The caller's timeout governs both the MAV wait and the read itself, and
                // io.Timeout is restored afterwards.
                int temp = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return (this.io.ReadAsInt());
                }
                finally { this.io.Timeout = temp; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string ReadAsString()
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(this.io.Timeout);
                return (this.io.ReadAsString());
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string ReadAsString(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                int temp = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return (this.io.ReadAsString());
                }
                finally { this.io.Timeout = temp; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string[] ReadCsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(this.io.Timeout);
                string delim = this.io.ListSeparator;
                try
                {
                    // The separator is switched to a comma only for this read and restored in
                    // finally, so other readers keep their own separator.
                    this.io.ListSeparator = ','.ToString();
                    return (this.io.ReadListAsStringArray());
                }
                finally { this.io.ListSeparator = delim; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string[] ReadCsvAsStringArray(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                int temp = this.io.Timeout;
                string delim = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ','.ToString();
                    return (this.io.ReadListAsStringArray());
                }
                finally
                {
                    this.io.ListSeparator = delim;
                    this.io.Timeout = temp;
                }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Same as the CSV readers, but splits the reply on semicolons.
        /// </summary>
        public string[] ReadSsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(this.io.Timeout);
                string delim = this.io.ListSeparator;
                try
                {
                    this.io.ListSeparator = ';'.ToString();
                    return (this.io.ReadListAsStringArray());
                }
                finally { this.io.ListSeparator = delim; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string[] ReadSsvAsStringArray(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                int temp = this.io.Timeout;
                string delim = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ';'.ToString();
                    return (this.io.ReadListAsStringArray());
                }
                finally
                {
                    this.io.ListSeparator = delim;
                    this.io.Timeout = temp;
                }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        //WARNING: DEPRECIATED
        [Obsolete("DEPRECIATED: Use ReadAsDataFmtXBin6B( ... ) or Read( :DataFmtXBin6BCollection, ... ) instead of this.")]
        public byte[] ReadAsByteArray(int count)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(this.io.Timeout);
                return (this.io.ReadAsByteArray(count));
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }

        //WARNING: DEPRECIATED
        [Obsolete("DEPRECIATED: Use ReadAsDataFmtXBin6B( ... ) or Read( :DataFmtXBin6BCollection, ... ) instead of this.")]
        public byte[] ReadAsByteArray(int count, int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                int temp = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return (this.io.ReadAsByteArray(count));
                }
                finally { this.io.Timeout = temp; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        /// <summary>
        /// Reads a fixed binary layout: one discarded byte, then a header byte. A header of '1'
        /// means 10 more bytes are consumed and null is returned, 12 bytes in total. Otherwise 2
        /// bytes, three 8-byte values and 1 trailing byte are read, 29 bytes in total.
        /// </summary>
        public DataFmtIEEE754[] ReadAsDataFmtIEEE754(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                PollForMav(timeout);
                int oldTimeout = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    byte[] header;
                              
                    // Every byte of the reply is consumed even when unused, so the next read
                    // starts on a fresh reply.
                    this.io.ReadAsByteArray(1);
                    header = this.io.ReadAsByteArray(1);
                    if (header[0] == (byte)'1')
                    {
                        this.io.ReadAsByteArray(10);
                        return (null);
                    }
                    else
                    {
                        this.io.ReadAsByteArray(2);
                        DataFmtIEEE754[] temp = new DataFmtIEEE754[3];
                        temp[0] = new DataFmtIEEE754(this.io.ReadAsByteArray(8));
                        temp[1] = new DataFmtIEEE754(this.io.ReadAsByteArray(8));
                        temp[2] = new DataFmtIEEE754(this.io.ReadAsByteArray(8));
                        header = this.io.ReadAsByteArray(1);
                        return (temp);
                    }
                }
                finally { this.io.Timeout = oldTimeout; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }

        /// <summary>
        /// Write, MAV wait and read all run under one mutex hold, so no other thread can slip a
        /// command between the query and its reply.
        /// </summary>
        public int QueryAsInt(ICommand command, int readtimeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(((IAsciiCommand)command).ToCommandString());
                PollForMav(readtimeout);
                int temp = this.io.Timeout;
                try
                {
                    this.io.Timeout = readtimeout;
                    return (this.io.ReadAsInt());
                }
                finally { this.io.Timeout = temp; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string QueryAsString(ICommand command, int readtimeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(((IAsciiCommand)command).ToCommandString());
                PollForMav(readtimeout);
                int temp = this.io.Timeout;
                try
                {
                    this.io.Timeout = readtimeout;
                    return (this.io.ReadAsString());
                }
                finally { this.io.Timeout = temp; }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }
        
        public string[] QueryCsvAsStringArray(ICommand command, int readtimeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(((IAsciiCommand)command).ToCommandString());
                PollForMav(readtimeout);
                int temp = this.io.Timeout;
                string delim = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = readtimeout;
                    this.io.ListSeparator = ','.ToString();
                    return (this.io.ReadListAsStringArray());
                }
                finally
                {
                    this.io.ListSeparator = delim;
                    this.io.Timeout = temp;
                }
            }
            finally { this.ioMutex.ReleaseMutex(); }
        }

        /// <summary>
        /// Every command string goes through here with a 10000 ms write timeout unless a caller
        /// passes its own.
        /// </summary>
        private void Write(string value) {this.Write(value, DefaultWriteTimeout);}

        private void Write(string value, int timeout)
		{
			int temp = this.io.Timeout;
			this.io.Timeout = timeout;
			try
			{
				this.io.Write(value);
			}
			finally { this.io.Timeout = temp; }
        }
                
        /// <summary>
        /// Each pass reads the status byte and dispatches it, and that sets or resets mav; then it
        /// waits on mav for the current interval. The interval doubles up to 64 ms, and sum grows
        /// by the next interval. For a 100 ms timeout the waits are 1, 2, 4, 8, 16 and 32 ms, and
        /// sum reaches 126, ending the loop.
        /// </summary>
        private void PollForMav(int timeout)
        {
            TimeSpan mavPollingInterval = TimeSpan.FromMilliseconds(1);
            for (TimeSpan sum = TimeSpan.Zero; sum <= TimeSpan.FromMilliseconds(timeout); sum += mavPollingInterval)
            {
                // Dispatching an explicitly read status byte also raises error notices, so errors
                // found while polling reach ErrorOccurred just like asserted SRQs.
                this.DispatchSrq(new StatusByte(this.io.ReadStatusByte()));
                if (this.mav.WaitOne(mavPollingInterval, false))
                {
                    return;
                }
                // Stops doubling once the interval reaches mavPollingMaxSpan, so each later wait
                // is 64 ms.
                mavPollingInterval += (mavPollingInterval < ControlUnitIO.mavPollingMaxSpan ? mavPollingInterval : TimeSpan.Zero);
            }

            // When MAV never appeared, the timeout exception is raised through the io with its
            // timeout temporarily set to the caller's value.
            int temp = this.io.Timeout;
            this.io.Timeout = timeout;
            try
            {
                this.io.ThrowTimeoutException();
            }
            finally { this.io.Timeout = temp; }
        }

        /// <summary>
        /// Handles SRQs the device raises on its own; both this path and polling end in
        /// DispatchSrq.
        /// </summary>
        private void HandleSrq(object sender, SrqEventArgs args)
        {
            this.DispatchSrq(new StatusByte(args.StatusByte));
        }
		
        /// <summary>
        /// Queues a marker, sets mav from the output-buffer bit, and starts NotifySrq
        /// asynchronously so handlers never run on the I/O thread holding ioMutex.
        /// </summary>
        private void DispatchSrq(StatusByte stb)
        {            
            lock (this.srq)
            {
                this.srq.Enqueue(stb);
            }
            
            try
            {
                if (stb.OutputBuffer) { this.mav.Set(); }
                else
                {
                    this.mav.Reset();
                }
                // BeginInvoke runs NotifySrq on a thread-pool thread; EndSrqNotice removes the
                // marker once it completes.
                SrqNotice notice = new SrqNotice(this.NotifySrq);
			    notice.BeginInvoke(stb, new AsyncCallback(this.EndSrqNotice), notice);
            }
            catch
            {
                // If the notice could not be started, the marker added above is removed so the
                // queue count stays equal to the notices still running.
                lock (this.srq)
                {
                    if (this.srq.Count > 0)
                    {
                        srq.Dequeue();
                    }
                }
                throw;
            }
        }
		
        /// <summary>
        /// Locking srqNotice makes concurrent notices run one at a time; only status bytes with the
        /// event-status bit set raise an error notice.
        /// </summary>
        private void NotifySrq(StatusByte stb)
        {
            lock (this.srqNotice)
            {
                if (stb.EventStatus) { this.NotifyError(); }
            }
        }
        
        /// <summary>
        /// EndInvoke exceptions are swallowed so that a failing handler cannot break the callback,
        /// and the finally always removes one marker.
        /// </summary>
        private void EndSrqNotice(IAsyncResult result)
        {
            SrqNotice d = (SrqNotice)result.AsyncState;
            try
            {
                d.EndInvoke(result);
            }
            catch { }
            finally
            {
                lock (this.srq)
                {
                    if (this.srq.Count > 0)
                    {
                        srq.Dequeue();
                    }
                }
            }
        }
        
        private void NotifyInterlockOpen()
        {
            lock (this.interlockOpened)
            {
                EventArgs args = new EventArgs();
                foreach (Delegate dlgt in this.interlockOpened.GetInvocationList())
                {
                    EventHandler d = (EventHandler)dlgt;
                    try
                    {
                        d(this, args);
                    }
                    catch {}
                }
            }
        }

        /// <summary>
        /// Calls each handler and swallows its exceptions so one failing subscriber cannot stop the
        /// rest.
        /// </summary>
        private void NotifyError()
        {
            lock (this.errorOccurred)
            {
                Delegate[] dd = this.errorOccurred.GetInvocationList();
                foreach (Delegate dlgt in dd)
                {
                    EventHandler d = (EventHandler)dlgt;
                    try
                    {
                        d(this, EventArgs.Empty);
                    }
                    catch { }
                }

                // The list always holds the no-op fallback, so a length of 1 means no real
                // subscriber exists and ErrorUnhandled is raised instead.
                if (1 < dd.Length)
                {
                    return;
                }

                this.NotifyErrorUnhandled();
            }
        }

        private void NotifyErrorUnhandled()
        {
            lock (this.errorUnhandled)
            {
                foreach (Delegate dlgt in errorUnhandled.GetInvocationList())
                {
                    EventHandler d = (EventHandler)dlgt;
                    try
                    {
                        d(this, EventArgs.Empty);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// *SRE enables SRQ on the event-status summary bit, and *ESE enables query, device,
        /// execution and command errors, so those errors reach NotifyError through DispatchSrq.
        /// </summary>
        private static void Preset(IDeviceIO io)
        {
			int temp = io.Timeout;
			io.Timeout = DefaultWriteTimeout;
			try
			{
                Sre sre = new Sre();
                sre.Enabling.EventStatus = true;
                io.Write(sre.ToCommandString());
                Ese ese = new Ese();
                ese.Enabling.QueryError = true;
                ese.Enabling.DeviceError = true;
                ese.Enabling.ExecutionError = true;
                ese.Enabling.CommandError = true;
                io.Write(ese.ToCommandString());
            }
            finally { io.Timeout = temp; }
        }

        private static int QueryNumberOfChannels(IDeviceIO io)
        {
			int temp = io.Timeout;
			io.Timeout = DefaultWriteTimeout;
            int numberOfChannels;
            try
            {
                IdnQ idnQ = new IdnQ();
                io.Write(idnQ.ToCommandString());
                // Takes the second comma-separated field of the identification reply and parses
                // its fifth character as the channel count, e.g. a field "ABCD2X" gives 2; a
                // shorter or non-numeric field throws.
                numberOfChannels = int.Parse(io.ReadAsString().Split(','.ToString().ToCharArray())[1].Substring(4, 1)); 
            }
            finally { io.Timeout = temp; }
            return numberOfChannels;
        }

        /// <summary>
        /// Used both in the constructor and after every line-frequency change; the parsed reply is
        /// what GetLineFrequency caches.
        /// </summary>
        private static SystLfrQR QueryLineFrequency(IDeviceIO io)
        {
			int temp = io.Timeout;
			io.Timeout = DefaultWriteTimeout;
			try
			{
                SystLfrQ cmd = new SystLfrQ();
                io.Write(cmd.ToCommandString());				
				return SystLfrQR.Parse(io.ReadAsString());
			}
			finally { io.Timeout = temp; }
		}

        /// <summary>
        /// No-op handlers that keep each event's invocation list non-empty; NotifyError relies on
        /// this for its count check.
        /// </summary>
        private static void IntlkFallback(Object obj, EventArgs args) { }

        private static void ErrorFallback(Object sender, EventArgs args) { }
                
        private static void ErrorHandlingFallback(Object sender, EventArgs args) { }

        #region New context control methods


        /// <summary>
        /// Holds contextLock from construction until disposal, so a using block around LockContext
        /// gives one caller exclusive use for several operations.
        /// </summary>
        private sealed class Context : IDisposable
        {
            public sealed class LockTimeoutException : ApplicationException
            {
            }


            private readonly object sync;
            private readonly Semaphore semaphore;


            public Context(Semaphore semaphore, TimeSpan timeout)
            {
                this.sync = new object();
                // Waits up to the timeout for the single semaphore slot; on failure semaphore
                // stays unassigned, so the finalizer's null check skips the release.
                if (!Typesafe.ThrowForNull<Semaphore>(semaphore).WaitOne(timeout, false))
                {
                    throw new LockTimeoutException();
                }
                this.semaphore = semaphore;
            }

            /// <summary>
            /// Releases the slot if the owner never disposed, swallowing errors such as the
            /// semaphore already being closed by Close.
            /// </summary>
            ~Context()
            {
                lock (this.sync)
                {
                    this.Dispose(false);
                }
            }


            /// <summary>
            /// Explicit disposal releases without a guard; a second Dispose would exceed the
            /// maximum count of one and throw SemaphoreFullException.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.semaphore.Release();
                    GC.SuppressFinalize(this);
                }
                else
                {
                    try
                    {
                        if (this.semaphore != null)
                        {
                            this.semaphore.Release();
                        }
                    }
                    catch { }
                }
            }
        
            /// <summary>
            /// Explicit interface implementation, so callers dispose through IDisposable; sync
            /// keeps it from overlapping with the finalizer.
            /// </summary>
            void IDisposable.Dispose()
            {
                lock (this.sync)
                {
                    this.Dispose(true);
                }
            }
    }

        #endregion

        #region New lock control methods

        /// <summary>
        /// Converts a lock wait timeout into the device I/O's own timeout exception, passing the
        /// wait in milliseconds, so callers handle one timeout type.
        /// </summary>
        public IDisposable LockContext(TimeSpan timeout)
        {
            try
            {
                return new Context(this.contextLock, timeout);
            }
            catch (Context.LockTimeoutException)
            { 
                this.ThrowIOTimeoutException(timeout); 
                return null; 
            }
        }

        public IDisposable LockContext()
        {
            return this.LockContext(lockContextTimeout);
        }

        #endregion

        private void ThrowIOTimeoutException(TimeSpan timeout)
        {
            this.ThrowIOTimeoutException((int)timeout.TotalMilliseconds);
        }

        /// <summary>
        /// Sets io.Timeout only while raising the exception and restores the old value in finally.
        /// </summary>
        private void ThrowIOTimeoutException(int timeout)
        {
            int temp = this.io.Timeout;

            try
            {
                this.io.Timeout = timeout;
                this.io.ThrowTimeoutException();
            }
            finally
            {
                this.io.Timeout = temp;
            }
        }

        /// <summary>
        /// Only used as two distinct markers compared against queueIndex.
        /// </summary>
        private class QueueIndex
        {
            public const int Opening = 100;
            public const int Closing = 256;
        }

        private delegate void SrqNotice(StatusByte stb);

        /// <summary>
        /// Stops and disposes the shared timer and sets it to null, which is the signal
        /// AssertOnline waits for before it runs the licence check.
        /// </summary>
        private void tmCallback(Object obj)
        {
            ControlUnitIO cuio = (ControlUnitIO)obj;
            tmLicense.Change(Timeout.Infinite, Timeout.Infinite);
            tmLicense.Dispose();
            tmLicense = null;
        }

        public void SetStep(int i)
        {
        }

        #endregion
    }
}
