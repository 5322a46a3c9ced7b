/*
 * Combines a current-output and a voltage-output bias setup for one SMU, and exposes whichever one
 * the effective switch selects. Most queries and operations delegate to that effective setup.
 * Descriptor, step-index query, pulse clearing and compliance masking go to both sides, so
 * switching later finds them consistent. The switch moves through Effective, SourceMode, Bias or
 * InCommonMode. SetUp and WrapUp re-preset the chosen side with this object's context before
 * calling it, and WrapUp does nothing while the setup is marked dependent.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
  using ServiceInterface;


  /// <summary>
  /// Represents the set-up of the constant current or the constant voltage output mode SMU.
  /// </summary>
  public class SmuIvBiasSetup : ChannelUnitBiasSetup, ISmuIvBiasSetup
  {
    /// <summary>
    /// Both sides exist from construction on; only the one named by effective is used for output.
    /// </summary>
    SmuIBiasSetup iBias;
    SmuVBiasSetup vBias;
    SetupSwitch effective;

    /// <summary>
    /// When true, WrapUp is skipped and Mutable reports false.
    /// </summary>
    bool dependent;


    public SmuIvBiasSetup () 
      : this  (new NullSetupContext (), SmuDescriptor.CreateVirtual ()) 
    {
    }

    public SmuIvBiasSetup (ISetupContext context, SmuDescriptor smuDscr)
      : base (context)
    {
      Verify.NotNull (smuDscr);

      this.iBias = new SmuIBiasSetup (context, smuDscr);
      this.vBias = new SmuVBiasSetup (context, smuDscr);

      this.effective = SetupSwitch.IBias;
      this.dependent = false;
    }

    protected SmuIvBiasSetup (ISetupContext context, SmuDescriptor smuDscr, SmuIBiasSetup iBias, SmuVBiasSetup vBias)
      : base (context)
    {
      Throw.ForNullArgs (smuDscr, iBias, vBias);

      (this.iBias = iBias).Preset (context);
      // The passed-in setups are stored by reference, preset with this context, then given the
      // shared descriptor.
      this.iBias.SmuDscr = smuDscr;
      (this.vBias = vBias).Preset (context);
      this.vBias.SmuDscr = smuDscr;

      this.effective = SetupSwitch.IBias;
      this.dependent = false;
    }

    protected SmuIvBiasSetup (SmuIvBiasSetup x)
      : base (x)
    {
      // Both sides are cloned along with the switch and dependent flag, so the copy starts in the
      // same state.
      this.iBias = (SmuIBiasSetup) x.iBias.Clone ();
      this.vBias = (SmuVBiasSetup) x.vBias.Clone ();

      this.effective = x.effective;
      this.dependent = x.dependent;
    }


    #region "implements IChannelUnitBiasSetup"

    public override bool Dependent
    {
      get { return this.dependent; }
      set { this.dependent = value; }
    }

    public override bool Mutable
    {
      get { return !this.dependent && !InCommonMode; }
    }
    #endregion


    #region "implements ISmuIvBiasSetup"

    ISmuDescriptor ISmuIvBiasSetup.SmuDscr
    {
      get { return GetEffectiveBias ().SmuDscr; }
    }


    public string IName
    {
      get { return GetEffectiveBias ().IName; }
    }

    public string VName
    {
      get { return GetEffectiveBias ().VName; }
    }



    public SmuDescriptor SmuDscr
    {
      get { return GetEffectiveBias ().SmuDscr; }
      // Writes go to both sides so a later switch keeps the same SMU; reads come from the
      // effective side.
      set { 
        Throw.ForNull (value);
        iBias.SmuDscr = value;
        vBias.SmuDscr = value;
      }
    }


    [System.Xml.Serialization.XmlIgnore]
    public IDescriptor SourceMode
    {
      get { return GetEffectiveBias ().SourceMode; }
      set { SetEffectiveBias (value); }
    }

    public IDescriptorSet SourceModes
    {
      get { return SmuOpModes.SourceModes; }
    }


    ISmuBiasSetup ISmuIvBiasSetup.Bias
    {
      get { return GetEffectiveBias (); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public SmuBiasSetup Bias
    {
      get { return GetEffectiveBias (); }
      // Matching is by reference against the two held instances, so a clone of either, or any
      // other object, throws ArgumentException.
      set { SetEffectiveBias ((ISmuBiasSetup) value); }
    }


    public SetupSwitch Effective
    {
      get { return this.effective; }
      set { this.effective = value; }
    }


    ISmuIBiasSetup ISmuIvBiasSetup.IBias
    {
      get { return this.iBias; }
    }

    public SmuIBiasSetup IBias 
    {
      get { return this.iBias; }
    }

    /// <summary>The current bias for XmlSerializer; the setter stores a clone.</summary>
    public virtual SmuIBiasSetup IBiasIO { get { return this.iBias; } set { this.iBias = (SmuIBiasSetup) Verify.NotNull (value).Clone (); } }


    ISmuVBiasSetup ISmuIvBiasSetup.VBias
    {
      get { return this.vBias; }
    }

    public SmuVBiasSetup VBias
    {
      get { return this.vBias; }
    }

    /// <summary>The voltage bias for XmlSerializer; the setter stores a clone.</summary>
    public virtual SmuVBiasSetup VBiasIO { get { return this.vBias; } set { this.vBias = (SmuVBiasSetup) Verify.NotNull (value).Clone (); } }


    public bool InCommonMode
    {
      // Common mode counts only while the voltage side is effective.
      get { return (this.effective == SetupSwitch.VBias) ? this.vBias.InCommonMode : false; }
      set {
        // Turning common mode on forces the voltage side. Turning it off clears the voltage side's
        // flag but never switches back to the current side, and does nothing while the current
        // side is effective.
        if (value) {
          this.effective = SetupSwitch.VBias;
          this.vBias.InCommonMode = true;
        }
        else {
          if (this.effective == SetupSwitch.VBias) {
            this.vBias.InCommonMode = false;
          }
        }
      }
    }


    public void ClearPulsed ()
    {
      // Both sides are cleared, so switching sides afterwards cannot bring pulsing back.
      if (this.iBias.Pulsed) {
        this.iBias.Pulsed = false;
      }
      if (this.vBias.Pulsed) {
        this.vBias.Pulsed = false;
      }
    }

    public void ClearMultiChannelPulsed ()
    {
      if (this.iBias.MultiChannelPulsed) {
        this.iBias.MultiChannelPulsed = false;
      }
      if (this.vBias.MultiChannelPulsed) {
        this.vBias.MultiChannelPulsed = false;
      }
    }


    public void MaskComplianceSide ()
    {
      this.iBias.MaskingComplianceSide = true;
      this.vBias.MaskingComplianceSide = true;
    }

    public void UnmaskComplianceSide ()
    {
      this.iBias.MaskingComplianceSide = false;
      this.vBias.MaskingComplianceSide = false;
    }
    #endregion


    #region "overrides ChannelUnitBiasSetup"

    public override void ConfineSourceRange ()
    {
      GetEffectiveBias ().ConfineSourceRange ();
    }


    public override void CollectData (DatumDescriptorSet collection)
    {
      GetEffectiveBias ().CollectData (collection);
    }


    public override ChannelDataGenerator SelectDatum (DatumDescriptorSet selection)
    {
      return GetEffectiveBias ().SelectDatum (selection);
    }


    /// <summary>
    /// Both sides get the query, so either can produce step-indexed data after a switch.
    /// </summary>
    public void SetStepIndexQuery (ChannelDataGenerator.IndexQuery query)
    {
      this.iBias.SetStepIndexQuery (query);
      this.vBias.SetStepIndexQuery (query);
    }


    public override void Preset (ISetupContext context)
    {
      base.Preset (context);
      Preset ();     
    }


    public override void Inspect ()
    {
      GetEffectiveBias ().Inspect ();
    }


    public override void SetUp ()
    {
      SmuBiasSetup bias = GetEffectiveBias ();
      // Presetting with this object's Context right before use applies it to the side chosen at
      // call time, including a side replaced through IBiasIO or VBiasIO.
      bias.Preset (Context);
      bias.SetUp ();
    }

    public int SetUp (int outputOrder)
    {
      SmuBiasSetup bias = GetEffectiveBias ();
      bias.Preset (Context);
      return bias.SetUp (outputOrder);
    }


    public override void WrapUp ()
    {
      if (!this.dependent) {
        SmuBiasSetup bias = GetEffectiveBias ();
        bias.Preset (Context);
        bias.WrapUp ();
      }
    }

    public int WrapUp (int outputOrder)
    {
      // When dependent, the given outputOrder comes back unchanged and nothing is wrapped up.
      if (!this.dependent) {
        SmuBiasSetup bias = GetEffectiveBias ();
        bias.Preset (Context);
        outputOrder = bias.WrapUp (outputOrder);
      }

      return outputOrder;
    }


    public void CollectCurrentCompliance (CurrentComplianceTable table) 
    {
      // Only a voltage-output bias has a current compliance to record, so the current side adds
      // nothing.
      SmuVBiasSetup bias = GetEffectiveBias () as SmuVBiasSetup;
      if (bias != null) {
        table.Add (bias.Smu, bias.Compliance.Value);
      }
    }
    #endregion


    #region "implements ICloneable"

    public override object Clone ()
    {
      return new SmuIvBiasSetup (this);
    }
    #endregion


    protected override ChannelUnit GetChannelUnit ()
    {
      return GetEffectiveBias ().Smu;
    }

    protected override ResourceDescriptor GetResDscr ()
    {
      return GetEffectiveBias ().SmuDscr;
    }

    protected override void SetResDscr (ResourceDescriptor value)
    {
      Throw.ForNull (value);

      // Null throws through Throw.ForNull, and any descriptor that is not an SmuDescriptor throws
      // ArgumentException.
      SmuDescriptor smuDscr = value as SmuDescriptor;
      if (smuDscr == null) {
        throw new ArgumentException ();
      }
      
      SmuDscr = smuDscr;
    }


    void Preset ()
    {
      this.iBias.Preset (Context);
      this.vBias.Preset (Context);
    }


    SmuBiasSetup GetEffectiveBias ()
    {
      switch (this.effective) {
        case SetupSwitch.VBias:
          return this.vBias;

        case SetupSwitch.IBias:
          return this.iBias;

        default:
          // Reached only if effective holds a value outside the enum, for example one set by a
          // cast.
          throw new InvalidOperationException ();
      }
    }


    void SetEffectiveBias (ISmuBiasSetup x)
    {
      if (x == this.vBias) {
        this.effective = SetupSwitch.VBias;
        return;
      }
      if (x == this.iBias) {
        this.effective = SetupSwitch.IBias;
        return;
      }

      throw new ArgumentException ();
    }

    void SetEffectiveBias (IDescriptor sourceMode)
    {
      // Any mode that does not equal the current side's source mode selects the voltage side.
      if (iBias.SourceMode.Equals (sourceMode)) {   
        this.effective = SetupSwitch.IBias;
      }
      else {
        this.effective = SetupSwitch.VBias;
      }
    }


    static void Fallback (SmuIvBiasSetup sender, EventArgs e)
    {
    }


    public enum SetupSwitch
    {
      IBias = 0,
      VBias = 1,
    }
  }
}
