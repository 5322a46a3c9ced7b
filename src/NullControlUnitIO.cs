/*
 * Stands in for an instrument control-unit link with no hardware behind it. Writes, enqueues and
 * queries all go through simulation, which either stores a canned text reply for a query mnemonic
 * or records source and sweep settings from typed commands; the read methods then hand that stored
 * reply back. Source commands drive buildIsVm or buildVsIm, which tie voltage and current together
 * through a dummy resistance and store start, step, range and tick values in shared fields. After
 * an Init command seeds the random generator and clears the read counters, ReadAsDataFmtIEEE754
 * walks the stored sweep one point per call, optionally adding noise, until the acquire count is
 * used up. Noise, the dummy resistance and a per-step scaling factor come from environment
 * variables read once in the constructor.
 */
using System;
using Agilent.B1500;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Spa = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
///////////////////////////////////////////////////////////////////////////////
// NullControlUnitIO definition

///
/// .NET abstraction of the analyzer debugging interface.
/// A null object for CUIO.
///
///
public class NullControlUnitIO: IControlUnitIO
  {
    /// <summary>
    /// These hold the same magnitudes as the ±200 and ±10 clamps written out in buildTargetValue.
    /// </summary>
    private const  double   MAX_VOLTAGE = 200.0;
    private const  double   MAX_CURRENT = 10.0;
    private        Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SystLfr.Frequencies lineFrequency;

    /// <summary>
    /// Noise amplitude as a percentage of the active range; addNoise scales it by 0.01*0.01 times a
    /// random integer from -100 to 99.
    /// </summary>
    private        double   dNoiseLevel;
    /// <summary>
    /// Cleared by the constructor when the noise variable is missing, unparsable or zero, which
    /// keeps addNoise from running and from touching rnd.
    /// </summary>
    private        bool     bNoiseControl = true;
    /// <summary>
    /// Resistance in ohms linking simulated voltage and current as V = I * R; EE_SMU_DUMMY_R
    /// overrides it.
    /// </summary>
    private        double   dDummyR = 1000000.0;
    /// <summary>
    /// Per-step scaling: buildTargetValue multiplies each value by 1 + dVar2Factor * iVar2, so a
    /// factor of 0 leaves values unchanged.
    /// </summary>
    private        double   dVar2Factor;
    /// <summary>
    /// Reply to the most recent query, or empty after any other command; every Read method and the
    /// string and CSV queries return it.
    /// </summary>
    private        String   sBufferSimulation = "";
    /// <summary>
    /// Number of points already read per channel index, reset by Init; the index comes from
    /// iNextSenseDataChannel.
    /// </summary>
    private        int[]    iReaded = new int[2]{0,0};
    private        System.Random rnd;
    /// <summary>
    /// Points per sweep, taken from the last Points command; it stays 0 until one arrives and is
    /// reused by every later source command.
    /// </summary>
    private        int      iSweepSteps = 0;
    /// <summary>
    /// Maximum number of reads ReadAsDataFmtIEEE754 answers per channel before returning null.
    /// </summary>
    private        int      iAcquireCount;
    /// <summary>
    /// Zero-based channel index, slot number minus one, chosen by the last sense-data query.
    /// </summary>
    private        int      iNextSenseDataChannel;
    /// <summary>
    /// Per slot number, true when the last source command on that slot forced current and false
    /// when it forced voltage.
    /// </summary>
    private        bool[]   bCurrentSource = new bool[10];

    /// <summary>
    /// Voltage sweep state written by buildV: range, first point, last point, per-point increment
    /// and resolution.
    /// </summary>
    private        double   dVRange;
    private        double   dVStart;
    private        double   dVStop;
    private        double   dVStep;
    private        double   dVTick;

    /// <summary>
    /// Current sweep state written by buildI, parallel to the voltage fields.
    /// </summary>
    private        double   dIRange;
    private        double   dIStart;
    private        double   dIStep;
    private        double   dIStop;
    private        double   dITick;

    /// <summary>
    /// True when the last sweep-mode command chose DoubleLocus.
    /// </summary>
    private        bool     bDoubleSweep = false;
    /// <summary>
    /// Step index set through SetStep and used in the per-step scaling of simulated values.
    /// </summary>
    private        int      iVar2 = 0;

    /// constructors
    public NullControlUnitIO()
      {
        // Starts at F50 and changes only through the LineFrequency property.
        lineFrequency = Intrinsics.SystLfr.Frequencies.F50;
        try
          {
            // A missing variable gives null, which double.Parse rejects, so the catch below
            // disables noise just as it does for an unparsable value.
            this.dNoiseLevel = double.Parse(System.Environment.GetEnvironmentVariable("EE_SMU_NOISE_LEVEL"));
            // A zero level counts as off, so addNoise is skipped entirely.
            if (Math.Abs(this.dNoiseLevel) < Double.Epsilon)
              {
                this.dNoiseLevel = 0.0;
                this.bNoiseControl = false;
              }
            else
              {
                this.bNoiseControl = true;
              }
          }
        catch
          {
            this.dNoiseLevel = 0.0;
            this.bNoiseControl = false;
          }
        try
          {
            // Falls back to one megohm when the variable is missing or unparsable.
            this.dDummyR = double.Parse(System.Environment.GetEnvironmentVariable("EE_SMU_DUMMY_R"));
          }
        catch
          {
            this.dDummyR = 1000000.0;
          }
        try
          {
            // Defaults to 0, so SetStep has no effect unless the variable is set.
            this.dVar2Factor = double.Parse(System.Environment.GetEnvironmentVariable("EE_VAR2_FACTOR"));
          }
        catch
          {
            this.dVar2Factor = 0.0;
          }
      }

    ///
    /// property methods
    public Intrinsics.SystLfr.Frequencies LineFrequency
      {
        get { return lineFrequency; }
        set { lineFrequency = value; }
      }

    ///
    /// The InterlockOpened Event is not suported.
    ///
    public event System.EventHandler InterlockOpened
      {
        add   { }
        remove{ }
      }

    /// The ErrorOccurred Event is not suported.
    ///
    public event System.EventHandler ErrorOccurred
      {
        add   { }
        remove{ }
      }

    ///
    /// The RunTimeErrorUnhandled Event is not suported.
    ///
    public event System.EventHandler ErrorUnhandled
      {
        add   { }
        remove{ }
      }

    /// methods
    /// <inheritdoc/>
    public void Close()                                                         { }
    /// <inheritdoc/>
    public void AssertOnline()                                                  { }
    /// <inheritdoc/>
    public void Clear()                                                         { }
    /// <inheritdoc/>
    public void Reset()                                                         { }
    /// <inheritdoc/>
    public void ClearBuffer()                                                   { }
    /// <inheritdoc/>
    public void ClearError()                                                    { }

    /// <inheritdoc/>
    public bool WaitForIssue(TimeSpan timeout)                                  { return true; }

    /// <inheritdoc/>
    public void WriteAb()                                                       { }
    /// <inheritdoc/>
    public void ThrowPseudoTimeoutException()                                   { }

    ///
    /// Simulated *TST? as all OK response.
    ///
    private void simulation(Intrinsics.ICommand command)
      {
        // The mnemonic decides between the query path and the settings path; the cast requires
        // every command to be an ASCII command.
        String mnemonic = ((Generic.Intrinsics.IAsciiCommand)command).PeekMnemonic();
        // Mnemonics containing a question mark return early with a fixed reply, so they never
        // reach the typed dispatch below; unknown queries reply "0".
        if (mnemonic.Contains("?"))
          {
            switch (mnemonic)
              {
                case "*CAL?":
                  this.sBufferSimulation = "0"; return;
                case "*IDN?":
                  this.sBufferSimulation = "Keysight Technologies,B2900A,MY00000000,3.0.0.0"; return;
                case "*OPC?":
                  this.sBufferSimulation = "1"; return;
                case ":STAT:OPER:COND?":
                  this.sBufferSimulation = "1170"; return;
                case ":SYST:ERR?":
                  this.sBufferSimulation = "0,No Error."; return;
                case ":TRIG:TRAN:TIM? MIN":
                  this.sBufferSimulation = "+1.0E-5"; return;
                case "*TST?":
                  this.sBufferSimulation = "0"; return;
                default:
                  this.sBufferSimulation = "0"; return;
              }
          }

        if (command is Intrinsics.Init)
          {
            // Init starts a new acquisition, so both per-channel read counters go back to zero.
            this.iReaded[0] = this.iReaded[1] = 0;
            // Seeding from the tick count gives different noise on each run; rnd stays null until
            // the first Init, so noisy reads need an Init first.
            this.rnd = new Random(System.Environment.TickCount);
          }
        else if (command is Intrinsics.SensDataQ)
          {
            // Selects which counter in iReaded the next data read advances; for example, slot 2
            // maps to index 1.
            this.iNextSenseDataChannel = ((Intrinsics.SensDataQ)command).Channel.SlotNumber-1;
          }
        else if (command is Intrinsics.SourCurrImm)
          {
            Intrinsics.SourCurrImm cmd = (Intrinsics.SourCurrImm)command;
            // A fixed current is modelled as a sweep whose start and stop are equal; buildIsVm
            // nudges stop so the span stays non-zero.
            buildIsVm(cmd.Channel, cmd.Source, cmd.Source, this.iSweepSteps);
          }
        else if (command is Intrinsics.SourCurrPoin)
          {
            Intrinsics.SourCurrPoin cmd = (Intrinsics.SourCurrPoin)command;
            // Changing the point count rebuilds the sweep from the stored start and stop, so the
            // step matches the new count.
            this.iSweepSteps = cmd.Points;
            buildIsVm(cmd.Channel, this.dIStart, this.dIStop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourCurrStar)
          {
            Intrinsics.SourCurrStar cmd = (Intrinsics.SourCurrStar)command;
            // Start and Stop commands each replace one end of the sweep and keep the other from
            // the last build.
            buildIsVm(cmd.Channel, cmd.Start, this.dIStop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourCurrStop)
          {
            Intrinsics.SourCurrStop cmd = (Intrinsics.SourCurrStop)command;
            buildIsVm(cmd.Channel, this.dIStart, cmd.Stop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourVoltImm)
          {
            Intrinsics.SourVoltImm cmd = (Intrinsics.SourVoltImm)command;
            buildVsIm(cmd.Channel, cmd.Source, cmd.Source, this.iSweepSteps);
          }
        else if (command is Intrinsics.SourVoltPoin)
          {
            Intrinsics.SourVoltPoin cmd = (Intrinsics.SourVoltPoin)command;
            this.iSweepSteps = cmd.Points;
            buildVsIm(cmd.Channel, this.dVStart, this.dVStop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourVoltStar)
          {
            Intrinsics.SourVoltStar cmd = (Intrinsics.SourVoltStar)command;
            buildVsIm(cmd.Channel, cmd.Start, this.dVStop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourVoltStop)
          {
            Intrinsics.SourVoltStop cmd = (Intrinsics.SourVoltStop)command;
            buildVsIm(cmd.Channel, this.dVStart, cmd.Stop,  this.iSweepSteps);
          }
        else if (command is Intrinsics.SourSweSta)
          {
            Intrinsics.SourSweSta cmd = (Intrinsics.SourSweSta)command;
            // Only DoubleLocus sets the flag; any other mode clears it.
            bDoubleSweep = cmd.Mode == Intrinsics.SweepMode.DoubleLocus;
          }
        else if (command is Intrinsics.TrigAcqCoun)
          {
            Intrinsics.TrigAcqCoun cmd = (Intrinsics.TrigAcqCoun)command;
            // Limits how many points ReadAsDataFmtIEEE754 returns per channel.
            this.iAcquireCount = cmd.Count;
          }
        // Non-query commands leave no reply, so a following ReadAsInt gives 0 and ReadAsString
        // gives an empty string.
        this.sBufferSimulation = "";
      }

    private void buildV(double start, double stop, int steps)
      {
        // The range is the smallest of 0.2, 2, 20 or 200 that covers the larger magnitude; for
        // example, start 0 and stop 5 give range 20 and tick 2e-5, and with 11 steps a step of
        // 0.5.
        double peak = Math.Max(Math.Abs(start), Math.Abs(stop));
        if (peak <= 0.2)
          {
            this.dVRange = 0.2;
          }
        else if (peak <= 2.0)
          {
            this.dVRange = 2.0;
          }
        else if (peak <= 20.0)
          {
            this.dVRange = 20.0;
          }
        else
          {
            this.dVRange = 200.0;
          }
        this.dVTick = this.dVRange / 1000000.0;
        this.dVStart = start;
        // With one point the divisor is zero and the step becomes infinite; buildTargetValue then
        // turns the NaN from infinity times zero into 0.
        this.dVStep = (stop - start) / (steps-1);
        this.dVStop = stop;
      }

    private void buildI(double start, double stop, int steps)
      {
        // Follows the same pattern as buildV over decade current ranges from 1e-7 to 1, then 1.5,
        // 3 and 10; for example, a peak of 2e-6 selects 1e-5.
        double peak = Math.Max(Math.Abs(start), Math.Abs(stop));
        if (peak <= 0.0000001)
          {
            this.dIRange = 0.0000001;
          }
        else if (peak <= 0.000001)
          {
            this.dIRange = 0.000001;
          }
        else if (peak <= 0.00001)
          {
            this.dIRange = 0.00001;
          }
        else if (peak <= 0.0001)
          {
            this.dIRange = 0.0001;
          }
        else if (peak <= 0.001)
          {
            this.dIRange = 0.001;
          }
        else if (peak <= 0.01)
          {
            this.dIRange = 0.01;
          }
        else if (peak <= 0.1)
          {
            this.dIRange = 0.1;
          }
        else if (peak <= 1.0)
          {
            this.dIRange = 1.0;
          }
        else if (peak <= 1.5)
          {
            this.dIRange = 1.5;
          }
        else if (peak <= 3.0)
          {
            this.dIRange = 3.0;
          }
        else
          {
            this.dIRange = 10.0;
          }
        this.dITick = this.dIRange / 1000000.0;
        this.dIStart = start;
        this.dIStep = (stop - start) / (steps-1);
        this.dIStop = stop;
      }

    private void buildIsVm(Intrinsics.Channel ch, double start, double stop, int steps)
      {
        // Equal ends would make the spans and steps zero, so the tiny offset keeps a non-zero
        // span.
        if (start == stop)
          {
            stop = start + 0.000000000001;
          }
        // Current is forced, so the matching voltages follow from the dummy resistance; for
        // example, 1e-6 A across 1e6 ohm gives 1 V and voltage range 2.
        double V1 = start * this.dDummyR;
        double V2 = stop * this.dDummyR;
        buildV(V1, V2, steps);
        buildI(start, stop, steps);
        this.bCurrentSource[ch.SlotNumber] = true;
      }

    private void buildVsIm(Intrinsics.Channel ch, double start, double stop, int steps)
      {
        if (start == stop)
          {
            stop = start + 0.000001;
          }
        // Voltage is forced, so the currents are V / R; for example, 5 V over 1e6 ohm gives 5e-6 A
        // and current range 1e-5.
        double I1 = start / this.dDummyR;
        double I2 = stop / this.dDummyR;

        buildV(start, stop, steps);
        buildI(I1, I2, steps);
        this.bCurrentSource[ch.SlotNumber] = false;
      }

    /// <inheritdoc/>
    public void Write(Intrinsics.ICommand command)
      {
        Verify.NotNull(command);
        // Both Write overloads ignore the timeout and only update the simulated state.
        simulation(command);
      }

    /// <inheritdoc/>
    public void Write(Intrinsics.ICommand command, int timeout)
      {
        Verify.NotNull(command);
        simulation(command);
      }

    /// <inheritdoc/>
    public void ResetQueue()                                                    { }

    /// <inheritdoc/>
    public void OpenQueue()                                                     { }

    /// <inheritdoc/>
    public void CloseQueue()                                                    { }

    /// <inheritdoc/>
    public void FlushQueue()                                                    { }

    /// <inheritdoc/>
    public bool Enqueue(Intrinsics.ICommand command)
      {
        Verify.NotNull(command);
    
        simulation(command);
        // The command's effect is applied immediately, and false is returned whatever the command.
        return false;
      }

    /// <inheritdoc/>
    public int ReadAsInt()
      {
        int bufferAsInt = 0;
        try
          {
            // An empty or non-numeric reply, such as the one a non-query command leaves, keeps the
            // result at 0.
            bufferAsInt = Int32.Parse(this.sBufferSimulation);
          } 
        catch
          {
          }
        return bufferAsInt;
      }

    /// <inheritdoc/>
    public int ReadAsInt(int timeout)
      {
        int bufferAsInt = 0;
        try
          {
            bufferAsInt = Int32.Parse(this.sBufferSimulation);
          } 
        catch
          {
          }
        return bufferAsInt;
      }

    /// <inheritdoc/>
    public string ReadAsString()
      {
        return this.sBufferSimulation;
      }

    /// <inheritdoc/>
    public string ReadAsString(int timeout)
      {
        return this.sBufferSimulation;
      }

    /// <inheritdoc/>
    public string[] ReadCsvAsStringArray()
      {
        // An empty reply splits into a one-element array holding an empty string.
        return this.sBufferSimulation.Split(',');
      }

    /// <inheritdoc/>
    public string[] ReadCsvAsStringArray(int timeout)
      {
        return this.sBufferSimulation.Split(',');
      }

    /// <inheritdoc/>
    public string[] ReadSsvAsStringArray()
      {
        return this.sBufferSimulation.Split(' ');
      }

    /// <inheritdoc/>
    public string[] ReadSsvAsStringArray(int timeout)
      {
        return this.sBufferSimulation.Split(' ');
      }

    /// <inheritdoc/>
    public int QueryAsInt(Intrinsics.ICommand command, int readtimeout)
      { 
        Verify.NotNull(command);
        // ThrowForNotSupported throws OfflineOperationException unconditionally, so the return
        // below is never reached.
        ThrowForNotSupported();

        return 0;
      }

    /// <inheritdoc/>
    public string QueryAsString(Intrinsics.ICommand command, int readtimeout)
      {
        Verify.NotNull(command);
        // Runs the command like a write, so a query returns its canned reply and any other command
        // returns an empty string.
        simulation(command);

        return this.sBufferSimulation;
      }

    /// <inheritdoc/>
    public string[] QueryCsvAsStringArray(Intrinsics.ICommand command, int readtimeout)
      { 
        Verify.NotNull(command);
        simulation(command);

        return this.sBufferSimulation.Split(',');
      }

    private double buildTargetValue(bool bVoltage, int count)
      {
        double dTarget = 0.0;
        // Counts at or past the point count belong to the return leg and are mirrored; with 5
        // points, count 5 maps to 4 and count 9 to 0, and anything beyond that clamps to 0.
        if (count >= this.iSweepSteps)
          {
            // double sweep
            count = this.iSweepSteps * 2 - count - 1;
            if (count < 0) count = 0;
          }
        if (bVoltage)
          {
            dTarget = this.dVStart + this.dVStep * count;
            // Applies the per-step scaling; for example, factor 0.1 at step 2 multiplies by 1.2.
            dTarget = dTarget * (1.0 + this.dVar2Factor*this.iVar2);
            // NaN becomes 0 and values are clamped to ±200 before noise is added, so noise can
            // push a result slightly past the clamp.
            if (Double.IsNaN(dTarget))
              {
                dTarget = 0.0;
              }
            else if (dTarget > 200)
              {
                dTarget = 200.0;
              }
            else if (dTarget < -200)
              {
                dTarget = -200.0;
              }
            if (this.bNoiseControl)
              {
                dTarget = addNoise(this.dVRange, dTarget);
              }
          }
        else
          {
            dTarget = this.dIStart + this.dIStep * count;
            dTarget = dTarget * (1.0 + this.dVar2Factor*this.iVar2);
            if (Double.IsNaN(dTarget))
              {
                dTarget = 0.0;
              }
            else if (dTarget > 10)
              {
                dTarget = 10.0;
              }
            else if (dTarget < -10)
              {
                dTarget = -10.0;
              }
            if (this.bNoiseControl)
              {
                dTarget = addNoise(this.dIRange, dTarget);
              }
          }
        return dTarget;
      }

    private double addNoise(double dRange, double d)
      {
        // Noise is dNoiseLevel percent of the range times a random factor from -1 to 0.99; for
        // example, level 1 on the 20 V range adds between -0.2 and 0.198.
        return d + dRange * (dNoiseLevel * 0.01 * 0.01 * (this.rnd.Next(200)-100));
      }


    /// <inheritdoc/>
    public Intrinsics.DataFmtIEEE754[] ReadAsDataFmtIEEE754(int timeout)
      {
        // Each call advances the counter of the channel chosen by the last sense-data query before
        // checking the limit, so the counter keeps growing past iAcquireCount.
        this.iReaded[this.iNextSenseDataChannel]++;
        // Null signals that the acquisition is exhausted; with iAcquireCount 3, the fourth call
        // returns null.
        if (this.iReaded[this.iNextSenseDataChannel] > this.iAcquireCount)
          {
            return null;
          }
        // The counter is one-based after the increment, so the first read produces point 0.
        int count = this.iReaded[this.iNextSenseDataChannel] - 1;
        double v = buildTargetValue(true, count);
        double i = buildTargetValue(false, count);
        // Time advances one millisecond per point.
        double t = 0.001*count;

        Intrinsics.DataFmtIEEE754[] bufferAsDataIEEE754 = new Intrinsics.DataFmtIEEE754[3];
        // Each value is serialized as an 8-byte double in the machine's byte order, in the order
        // voltage, current, time.
        bufferAsDataIEEE754[0] = new Intrinsics.DataFmtIEEE754(System.BitConverter.GetBytes(v));
        bufferAsDataIEEE754[1] = new Intrinsics.DataFmtIEEE754(System.BitConverter.GetBytes(i));
        bufferAsDataIEEE754[2] = new Intrinsics.DataFmtIEEE754(System.BitConverter.GetBytes(t));
        return bufferAsDataIEEE754;
      }

    /// <inheritdoc/>
    public IDisposable LockContext(TimeSpan timeout)                            { return new NullContext(); }

    /// <inheritdoc/>
    public IDisposable LockContext()                                            { return new NullContext(); }

    /// trap for the case that command is not supported by this mock up object
    private void ThrowForNotSupported()
      {
        // Called by members this null object cannot answer.
        throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.OfflineOperationException();
      }

    /// <summary>
    /// No-op disposable returned by both LockContext overloads, so callers can wrap work in using
    /// without any locking taking place.
    /// </summary>
    private sealed class NullContext: IDisposable
      {
        public NullContext()     { }
        void IDisposable.Dispose() { }
      }
    #region CLS specific method
    /// <summary>
    /// Sets the step index used in the per-step scaling of later reads.
    /// </summary>
    public void SetStep(int i)  { this.iVar2 = i; }
    #endregion
  }
}
