/*
 * Combines a current-sweep and a voltage-sweep range setup for one SMU and forwards most calls to
 * whichever one the effective switch selects. Both sub-setups are built on the same SMU descriptor
 * and preset together, so switching between them needs no further setup. CollectData does more
 * than forward: it describes the swept source datum and the opposite compliance datum, with ranges
 * from the sub-setups' start, stop and compliance. Copies, and values set through the IO
 * properties, hold cloned sub-setups rather than the caller's objects.
 */
using System;
using System.Xml.Serialization;

using B1500 = Agilent.B1500;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using Primitives = Agilent.B1500.Instrumentation.Models.Spa.Primitives;

/// <summary>Defines the SMU setup specific to I-V sweep.</summary>
  /// <remarks>
  /// <para>
  /// <b>SetUp/Clean Up:</b> None.
  /// </para>
  /// </remarks>
  [
  XmlRoot(
    "SmuIvSweepRangeSetup",
    Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives"
    )
  ]
  public class SmuIvSweepRangeSetup
    : Setup, Primitives.ServiceInterface.ISmuIvSweepRangeSetup
  {
    /// <summary>
    /// Both sub-setups exist at all times, and the inactive one keeps its settings, so switching
    /// back brings them back.
    /// </summary>
    private SmuISweepRangeSetup iSweep;
    private SmuVSweepRangeSetup vSweep;

    /// <summary>
    /// Selects what GetEffectiveSweep returns; any value outside the two enum members makes the
    /// forwarding members throw InvalidOperationException.
    /// </summary>
    private SetupSwitch effective;

    [
    XmlType(
      Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.SmuIvSweepRangeSetup"
      )
    ]
    public enum SetupSwitch
    {
      ISweep,
      VSweep,
    }

    /// <summary>
    /// XML serialization needs a parameterless form, and this one builds against a placeholder
    /// context and a virtual SMU descriptor.
    /// </summary>
    public SmuIvSweepRangeSetup()
    : this(new NullSetupContext(),
           ServiceInterface.SmuDescriptor.CreateVirtual())
    {
    }

    public SmuIvSweepRangeSetup(ISetupContext context,
                                ServiceInterface.SmuDescriptor smuDscr)
    : base(context)
    {
      B1500.Verify.NotNull(smuDscr);

      iSweep = new SmuISweepRangeSetup(context, smuDscr);
      vSweep = new SmuVSweepRangeSetup(context, smuDscr);

      effective = SetupSwitch.ISweep;
    }

    /// <summary>
    /// Presets each prebuilt sub-setup with the given context before pointing both at the same
    /// descriptor; the current sweep starts out effective, as in the public constructor.
    /// </summary>
    protected SmuIvSweepRangeSetup(ISetupContext context,
                                     ServiceInterface.SmuDescriptor smuDscr,
                                     SmuISweepRangeSetup iSweep,
                                     SmuVSweepRangeSetup vSweep)
    : base(context)
    {
      Throw.ForNullArgs(smuDscr, iSweep, vSweep);

      (this.iSweep = iSweep).Preset(context);
      this.iSweep.SmuDscr = smuDscr;
      (this.vSweep = vSweep).Preset(context);
      this.vSweep.SmuDscr = smuDscr;

      effective = SetupSwitch.ISweep;
    }

    /// <summary>
    /// Stores clones of both sub-setups rather than the source's instances, and copies the
    /// selection as it is.
    /// </summary>
    protected SmuIvSweepRangeSetup(SmuIvSweepRangeSetup x)
      : base(x)
    {
      iSweep = (SmuISweepRangeSetup)x.iSweep.Clone();
      vSweep = (SmuVSweepRangeSetup)x.vSweep.Clone();

      effective = x.effective;
    }

    [XmlIgnore]
    public ServiceInterface.SmuDescriptor SmuDscr
    {
      get
      {
        return GetEffectiveSweep().SmuDscr;
      }
      // Writing the descriptor to both sub-setups lets the getter return it whichever sweep is
      // effective.
      set
      {
        Throw.ForNull(value);
        iSweep.SmuDscr = value;
        vSweep.SmuDscr = value;
      }
    }

    [XmlIgnore]
    public Generic.Primitives.ServiceInterface.IResourceDescriptor ResDscr
    {
      // Exposes the effective sweep's descriptor as a generic resource; the sequence's
      // ResourceEquality matches elements through this.
      get
      {
        return GetEffectiveSweep().SmuDscr;
      }
    }

    #region ISmuIvSweepRangeSetup interface

    [
    XmlElement(typeof(SetupSwitch))
    ]
    public SetupSwitch Effective
    {
      get
      {
        return effective;
      }
      set
      {
        effective = value;
      }
    }

    [XmlIgnore]
    Primitives.ServiceInterface.ISmuSweepRangeSetup
      Primitives.ServiceInterface.ISmuIvSweepRangeSetup.Sweep
    {
      get
      {
        return GetEffectiveSweep();
      }
    }

    [XmlIgnore]
    public SmuSweepRangeSetup Sweep
    {
      get
      {
        return GetEffectiveSweep();
      }
      // Accepts only one of the two instances held right now and switches the selection to it; any
      // other object, even an equal-looking copy, throws ArgumentException.
      set
      {
        SetEffectiveSweep(value);
      }
    }

    [XmlIgnore]
    Primitives.ServiceInterface.ISmuISweepRangeSetup
      Primitives.ServiceInterface.ISmuIvSweepRangeSetup.ISweep
    {
      get
      {
        return ISweep;
      }
    }

    [XmlIgnore]
    public SmuISweepRangeSetup ISweep
    {
      get
      {
        return iSweep;
      }
    }

    /// <summary>
    /// This is the serialized member for the current sweep. The setter stores a clone of a non-null
    /// value, so the object passed in is not the one held, and the Sweep setter will reject it.
    /// </summary>
    public virtual SmuISweepRangeSetup ISweepIO
    {
      get
      {
        return iSweep;
      }
      set
      {
        iSweep = (SmuISweepRangeSetup)B1500.Verify.NotNull(value).Clone();
      }
    }

    [XmlIgnore]
    Primitives.ServiceInterface.ISmuVSweepRangeSetup
      Primitives.ServiceInterface.ISmuIvSweepRangeSetup.VSweep
    {
      get
      {
        return VSweep;
      }
    }

    [XmlIgnore]
    public SmuVSweepRangeSetup VSweep
    {
      get
      {
        return vSweep;
      }
    }

    /// <summary>
    /// Works the same way as ISweepIO, for the voltage sweep.
    /// </summary>
    public virtual SmuVSweepRangeSetup VSweepIO
    {
      get
      {
        return vSweep;
      }
      set
      {
        vSweep = (SmuVSweepRangeSetup)B1500.Verify.NotNull(value).Clone();
      }
    }

    [XmlIgnore]
    public bool PowerCompliant
    {
      get
      {
        return GetEffectiveSweep().PowerCompliant;
      }
    }

    #endregion

    #region B1500.ICloneable interface

    public override object Clone()
    {
      return new SmuIvSweepRangeSetup(this);
    }

    #endregion

    #region Outer methods

    public void Inspect(Intrinsics.SweepMode mode)
    {
      GetEffectiveSweep().Inspect(mode);
    }

    public void ConfineSourceRange()
    {
      GetEffectiveSweep().ConfineSourceRange();
    }

    public void CollectData(B1500.DataModels.DatumDescriptorSet collection)
    {
      B1500.DataModels.DatumDescriptor ssDatum = CreateSsDatum();

      // A name already in the collection stops the call with DuplicateDataNameException. If only
      // the second descriptor collides, the first has already been added and stays.
      if (0 <= collection.IndexOf(ssDatum))
      {
        throw new Primitives.ServiceInterface.DuplicateDataNameException(ssDatum.Name);
      }
      collection.Add(ssDatum);

      B1500.DataModels.DatumDescriptor csDatum = CreateCsDatum();

      if (0 <= collection.IndexOf(csDatum))
      {
        throw new Primitives.ServiceInterface.DuplicateDataNameException(csDatum.Name);
      }
      collection.Add(csDatum);
    }

    public Primitives.ChannelDataGenerator SelectDatum(
      B1500.DataModels.DatumDescriptorSet selection,
      Intrinsics.SweepMode mode,
      int step
      )
    {
      return GetEffectiveSweep().SelectDatum(selection, mode, step);
    }

    #endregion

    #region Setup overrides

    /// <summary>
    /// After the base preset, both sub-setups are preset with Context, not only the effective one.
    /// </summary>
    public override void Preset(ISetupContext context)
    {
      base.Preset(context);

      Preset();
    }

    public override void SetUp()
    {
      // empty
    }

    #endregion

    #region ISmuSweepRangeSetup

    public void PrimarySetUp(Intrinsics.SweepMode mode, int step)
    {
      GetEffectiveSweep().PrimarySetUp(mode, step);
    }

    public void SubordinatelySetUp(Intrinsics.SweepMode mode, int outputNumber)
    {
      GetEffectiveSweep().SubordinatelySetUp(mode, outputNumber);
    }

    #endregion

    #region Inner methods

    private void Preset()
    {
      iSweep.Preset(Context);
      vSweep.Preset(Context);
    }

    private SmuSweepRangeSetup GetEffectiveSweep()
    {
      switch(effective)
      {
      case SetupSwitch.ISweep:
        return iSweep;
      case SetupSwitch.VSweep:
        return vSweep;
      default:
        throw new InvalidOperationException();
      }
    }

    private void SetEffectiveSweep(SmuSweepRangeSetup x)
    {
      if (x == iSweep)
      {
        effective = SetupSwitch.ISweep;
      }
      else if (x == vSweep)
      {
        effective = SetupSwitch.VSweep;
      }
      else
      {
        throw new ArgumentException();
      }
    }

    /// <summary>
    /// The source datum follows the swept quantity: current for a current sweep, voltage for a
    /// voltage sweep.
    /// </summary>
    private B1500.DataModels.DatumDescriptor CreateSsDatum()
    {
      switch(effective)
      {
      case SetupSwitch.ISweep:
        return CreateIsDatum();
      case SetupSwitch.VSweep:
        return CreateVsDatum();
      default:
        throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// The compliance datum is the opposite quantity: a current sweep reports voltage, and a
    /// voltage sweep reports current.
    /// </summary>
    private B1500.DataModels.DatumDescriptor CreateCsDatum()
    {
      switch(effective)
      {
      case SetupSwitch.ISweep:
        return CreateVcDatum();
      case SetupSwitch.VSweep:
        return CreateIcDatum();
      default:
        throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// The range runs from Start to Stop as given, so a descending sweep with Start 1e-3 and Stop
    /// -1e-3 has MinValue 1e-3 and MaxValue -1e-3.
    /// </summary>
    private B1500.DataModels.DatumDescriptor CreateIsDatum()
    {
      B1500.DataModels.QualifiedDoubleRange range =
        new B1500.DataModels.QualifiedDoubleRange();

      range.MinValue.Value = iSweep.Start.Value;
      range.MaxValue.Value = iSweep.Stop.Value;

      return new B1500.DataModels.DatumDescriptor(
        iSweep.DatumName, null,
        B1500.DataModels.PhysicalUnit.Current,
        range
        );
    }

    private B1500.DataModels.DatumDescriptor CreateVsDatum()
    {
      B1500.DataModels.QualifiedDoubleRange range =
        new B1500.DataModels.QualifiedDoubleRange();

      range.MinValue.Value = vSweep.Start.Value;
      range.MaxValue.Value = vSweep.Stop.Value;

      return new B1500.DataModels.DatumDescriptor(
        vSweep.DatumName, null,
        B1500.DataModels.PhysicalUnit.Voltage,
        range
        );
    }

    /// <summary>
    /// The range is symmetric about zero and built from the voltage sweep's compliance magnitude,
    /// so a compliance of -0.1 gives -0.1 to 0.1. The name comes from the current sweep, so the two
    /// datum names stay the same in both modes and only their roles swap.
    /// </summary>
    private B1500.DataModels.DatumDescriptor CreateIcDatum()
    {
      B1500.DataModels.QualifiedDoubleRange range =
        new B1500.DataModels.QualifiedDoubleRange();
      double value = Math.Abs(vSweep.Compliance.Value);

      range.MinValue.Value = -1 * value;
      range.MaxValue.Value = value;

      return new B1500.DataModels.DatumDescriptor(
        iSweep.DatumName, null,
        B1500.DataModels.PhysicalUnit.Current,
        range
        );
    }

    /// <summary>
    /// This mirrors CreateIcDatum: the current sweep's compliance of 5 gives -5 to 5, named after
    /// the voltage sweep.
    /// </summary>
    private B1500.DataModels.DatumDescriptor CreateVcDatum()
    {
      B1500.DataModels.QualifiedDoubleRange range =
        new B1500.DataModels.QualifiedDoubleRange();
      double value = Math.Abs(iSweep.Compliance.Value);

      range.MinValue.Value = -1 * value;
      range.MaxValue.Value = value;

      return new B1500.DataModels.DatumDescriptor(
        vSweep.DatumName, null,
        B1500.DataModels.PhysicalUnit.Voltage,
        range
        );
    }

    #endregion
  }
}
