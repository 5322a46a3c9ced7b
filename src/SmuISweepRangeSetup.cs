/*
 * Configures one SMU channel that sweeps a current source. All start, stop, compliance,
 * power-compliance and scale values live in an intrinsic object, and this class forwards property
 * access to it. The intrinsic's runtime type, plain or pulsed, defines MultiChannelPulsed, so
 * changing that flag swaps the object. CollectData registers a current datum and a
 * voltage-compliance datum, and SelectDatum turns a selected datum into a bias or sweep data
 * generator. PrimarySetUp first pushes a hold value and derived compliance into any associated
 * bias setup, then writes the intrinsic's commands to the context's units and updates the
 * high-voltage port flag.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using ServiceInterface;


  /// <summary>
  /// Represents the set-up of the SMU sweep in the constant current output mode.
  /// </summary>
  public class SmuISweepRangeSetup : SmuSweepRangeSetup, ISmuISweepRangeSetup
  {
    SmuDescriptor smuDscr;
    /// <summary>
    /// Its concrete type carries the pulsed state, so SetMultiChannelPulsed replaces this reference
    /// instead of changing a flag.
    /// </summary>
    ISmuISweepRangeIntrinsic intrinsic;
    /// <summary>
    /// Linked by Associate and read only by FixUpBias; every constructor sets it to null, so a
    /// clone never keeps the link.
    /// </summary>
    SmuIBiasSetup bias;


    /// <summary>
    /// Default instance bound to a null context and a virtual SMU.
    /// </summary>
    public SmuISweepRangeSetup () 
      : this (new NullSetupContext (), SmuDescriptor.CreateVirtual ()) 
    {
    }

    public SmuISweepRangeSetup (ISetupContext context, SmuDescriptor smuDscr) 
      : base (context)
    {
      Throw.ForNull (smuDscr);
      this.smuDscr = smuDscr;
      this.intrinsic = new SmuISweepRangeIntrinsic ();
      // Preset repeats this assignment, so the intrinsic's Smu is refreshed from the same
      // descriptor whenever a context is applied.
      this.intrinsic.Smu = SecureSmu (this.smuDscr);
      this.bias = null;
    }

    public SmuISweepRangeSetup (SmuISweepRangeSetup x) 
      : base (x)
    {
      // Descriptor and intrinsic are cloned, so the copy and the source can change independently.
      this.smuDscr = x.smuDscr.Clone ();
      this.intrinsic = (ISmuISweepRangeIntrinsic) x.intrinsic.Clone ();
      this.bias = null;
    }

  
    /// <summary>
    /// Both concrete intrinsic types are listed so serialization can write and read either variant.
    /// The getter hands out a clone and the setter stores a clone, so outside code never shares the
    /// live instance. A value not implementing ISmuISweepRangeIntrinsic fails the cast.
    /// </summary>
    [System.Xml.Serialization.XmlElement (typeof (SmuISweepRangeIntrinsic)), System.Xml.Serialization.XmlElement (typeof (SmuIPulseSweepRangeIntrinsic))]
    public SmuSweepRangeIntrinsic IntrinsicIO {
      get { return (SmuSweepRangeIntrinsic) intrinsic.Clone (); }
      set { this.intrinsic = (ISmuISweepRangeIntrinsic) Verify.NotNull (value).Clone (); }
    }


    #region "implements ISmuISweepRangeSetup"

    public override bool MultiChannelPulsed
    {
      get { return intrinsic is SmuIPulseSweepRangeIntrinsic; }
      set { SetMultiChannelPulsed (value); }
    }
    #endregion


    #region "implements ISweepSetup"

    public override string DatumName
    {
      get { return SmuDscr.IName; }
    }
    #endregion


    #region "implements ISmuSweepRangeSetup"

    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble Start
    {
      get { return GetStart (); }
      set { SetStart (value); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble [] Starts
    {
      // Starts and Stops offer the same list of typical current source values.
      get { return intrinsic.Traits.GetTypicalISources (); }
    }


    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble Stop
    {
      get { return GetStop (); }
      set { SetStop (value); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble [] Stops
    {
      get { return intrinsic.Traits.GetTypicalISources (); }
    }


    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble Compliance
    {
      get { return GetCompliance (); }
      set { SetCompliance (value); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble [] Compliances
    {
      get { return intrinsic.Traits.GetTypicalVCompliances (); }
    }


    public double ComplianceLimit
    {
      get { return GetComplianceLimit (); }
    }


    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble PowerCompliance
    {
      get { return GetPowerCompliance (); }
      set { SetPowerCompliance (value); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public override IQualifiedDouble[] PowerCompliances
    {
      get { return intrinsic.Traits.GetTypicalPowerCompliances (); }
    }


    [System.Xml.Serialization.XmlIgnore]
    public Series Scale
    {
      get { return intrinsic.Scale; }
      set { intrinsic.Scale = value;  }
    }
    #endregion


    #region "overrides SmuSweepRangeSetup"

    public override object Clone ()
    {
      return new SmuISweepRangeSetup (this);
    }


    public override void Inspect (SweepMode mode)
    {
      this.intrinsic.Inspect (mode);
    }


    public override void CollectData (DatumDescriptorSet collection)
    {
      Throw.ForNull (collection);

      DatumDescriptor datum = CreateISrcDatum ();
      // A match (index 0 or more) means an equal descriptor is already present. The current datum
      // is added before the voltage one is checked, so a duplicate voltage name throws after the
      // current datum is already in the set.
      if (collection.IndexOf (datum) >= 0) {
        throw new DuplicateDataNameException (datum.Name);
      }
      collection.Add (datum);


      datum = CreateVCmpDatum ();
      if (collection.IndexOf (datum) >= 0) {
        throw new DuplicateDataNameException (datum.Name);
      }
      collection.Add (datum);
    }
  

    public override SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection, SweepMode mode, int step)
    {
      Throw.ForNullArgs (selection, mode);

      // Looks the channel up by DatumName alone and returns null when this channel is not in the
      // selection.
      int offset = selection.IndexOf (new DatumDescriptor (DatumName));
      return (offset >= 0) ? CreateDataGenerator (selection [offset], mode, step) : null;
    }


    public override void Preset (ISetupContext context)
    {
      base.Preset (context);
      Preset ();     
    }


    public void Associate (SmuIBiasSetup bias)
    {
      this.bias = bias;
    }


    public bool Associate (SmuIPulseChannelSetup setup)
    {
      Throw.ForNull (setup);

      ISmuIPulseIntrinsic dest = this.intrinsic as ISmuIPulseIntrinsic;
      // Fails, returning false, when the intrinsic is not a pulse variant or the two setups name
      // different SMUs.
      if (dest == null || !setup.SmuDscr.Equals (SmuDscr)){
        return false;
      }

      setup.Associate (dest);
      return true;
    }
    #endregion


    #region "overrides SmuSweepRangeSetup (not supported)"

    /// <summary>
    /// Setup for this class goes through PrimarySetUp instead.
    /// </summary>
    public override void SetUp ()
    {
      // Inherently not supported.
    }
    #endregion


    #region "overrides SmuSweepRangeSetup"

    public override void PrimarySetUp (SweepMode mode, int step)
    {
      Throw.ForNull (mode);

      // The linked bias gets its hold value and compliance before this channel's commands are
      // sent.
      FixUpBias ();
      // Row i of the command table goes to unit i of Context.Cuios. Null rows are skipped, so a
      // unit with nothing to send gets no writes.
      ICommand [][] primary = this.intrinsic.Inspect (mode).ToCommands (mode, step);
      for (int i = 0; i < primary.Length; ++i) {
        if (primary [i] != null) {
          for (int j = 0; j < primary [i].Length; ++j) {
            Context.Cuios [i].Write (primary [i] [j]);
          }
        }
      }

      ChannelUnitPort port = new ChannelUnitPort (this.intrinsic.Smu);
      // Sign is ignored: a compliance of -50 V gives 50, above the threshold, which turns the flag
      // on.
      UpdateHighVoltagePort (port, Math.Abs (Compliance.Value) > HIGH_VOLTAGE);  // 42 [V]
    }


    public override void SubordinatelySetUp (SweepMode mode, int outputNumber)
    {
      throw new NotSupportedException ();
    }
    #endregion


    protected override SmuDescriptor GetSmuDscr ()
    {
      return this.smuDscr;
    }


    protected override void SetSmuDscr (SmuDescriptor value)
    {
      // The field is assigned inside the call, so the stored descriptor and the intrinsic's Smu
      // change together.
      this.intrinsic.Smu = SecureSmu (this.smuDscr = value);
    }


    void SetMultiChannelPulsed (bool pulsed)
    {
      // A conversion constructor carries current values into the new variant. It runs only when
      // the type actually differs, so setting the same state twice keeps the existing instance.
      if (pulsed) {
        if (!(intrinsic is SmuIPulseSweepRangeIntrinsic)) {
          this.intrinsic = new SmuIPulseSweepRangeIntrinsic (this.intrinsic);
        }
      }
      else {
        if (intrinsic is SmuIPulseSweepRangeIntrinsic) {
          this.intrinsic = new SmuISweepRangeIntrinsic (this.intrinsic);
        }
      }
    }


    void Preset ()
    {
      this.intrinsic.Smu = SecureSmu (this.smuDscr);
    }


    IQualifiedDouble GetStart ()
    {
      return this.intrinsic.Start;
    }

    void SetStart (IQualifiedDouble value)
    {
      this.intrinsic.Start = value;
    }


    IQualifiedDouble GetStop ()
    {
      return this.intrinsic.Stop;
    }

    void SetStop (IQualifiedDouble value)
    {
      this.intrinsic.Stop = value;
    }


    IQualifiedDouble GetCompliance ()
    {
      return this.intrinsic.Compliance;
    }

    void SetCompliance (IQualifiedDouble value)
    {
      this.intrinsic.Compliance = value;
    }


    double GetComplianceLimit ()
    {
      return this.intrinsic.ComplianceLimit;
    }


    IQualifiedDouble GetPowerCompliance ()
    {
      return this.intrinsic.PowerCompliance;
    }

    void SetPowerCompliance (IQualifiedDouble value)
    {
      this.intrinsic.PowerCompliance = value;
    }
		

    DatumDescriptor CreateISrcDatum ()
    {
      QualifiedDoubleRange range = new QualifiedDoubleRange ();
      // Start and stop are copied as given and not ordered: a sweep from 1e-3 to -1e-3 yields
      // MinValue 1e-3 and MaxValue -1e-3.
      range.MinValue.Value = this.intrinsic.Start.Value;
      range.MaxValue.Value = this.intrinsic.Stop.Value;

      return new DatumDescriptor (DatumName, null, PhysicalUnit.Current, range);
    }

    DatumDescriptor CreateVCmpDatum ()
    {
      QualifiedDoubleRange range = new QualifiedDoubleRange ();
      // The range is symmetric about zero: a compliance of -2 V gives -2 to 2.
      double value = Math.Abs (this.intrinsic.Compliance.Value);
      range.MinValue.Value = -1.0 * value;
      range.MaxValue.Value = value;

      return new DatumDescriptor (SmuDscr.VName, null, PhysicalUnit.Voltage, range);
    }

    SmuSourceDataGenerator CreateDataGenerator (DatumDescriptor datum, SweepMode mode, int step) 
    {
      // With fewer than two steps the channel acts as a constant bias at Start. Otherwise log and
      // double-sweep flags come from the mode type, where either double-sweep mode sets dblSweep.
      if (step < 2) {
        return new SmuIBiasDataGenerator (datum, this.intrinsic.Traits, 
          this.intrinsic.Ranging, this.intrinsic.Start.Value);
      }

      bool log = mode is LogSweepMode;
      bool dblSweep = (mode is LinearDoubleSweepMode || mode is LogDoubleSweepMode);
      return new SmuISweepDataGenerator (datum, this.intrinsic.Traits, this.intrinsic.Ranging,
        log, dblSweep, this.intrinsic.Start.Value, this.intrinsic.Stop.Value, step);
    }


    void FixUpBias ()
    {
      if (this.bias == null) {
        return;
      }

      this.bias.Source = GetHoldBias ();
      // Only a positive power compliance tightens the bias compliance, to min(|P / source|,
      // |current compliance|). Example: 0.1 W with a 0.01 A source gives 10 V, which replaces 20 V
      // but not 5 V. A zero source makes the quotient infinite, so the existing compliance is
      // kept.
      if (PowerCompliance.Value > 0.0) {
        this.bias.Compliance = new FullScaleQualifiedDouble 
        (Math.Min (Math.Abs (PowerCompliance.Value / this.bias.Source.Value), Math.Abs (this.bias.Compliance.Value)));
      }
    }


    IQualifiedDouble GetHoldBias ()
    {
      // A pulsed channel holds at its pulse base between pulses; a plain one holds at the sweep
      // start.
      return (this.intrinsic is SmuIPulseSweepRangeIntrinsic) 
        ? (this.intrinsic as ISmuIPulseIntrinsic).PulseBase : this.intrinsic.Start;
    }
  }
}
