using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Models = Agilent.B1500.Instrumentation.Models.TelbeTo;
using Agilent.B1500.DataModels;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
///////////////////////////////////////////////////////////////////////////////
// NullSmu definition

///
/// Serializable object places DCA / CMU / SCU object.  SMU could be stored data of real
/// SMU to configuration.  You can't store SMU data and SCU data simultaneously.
///
[XmlRoot("NullSmu", Namespace = "Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives")]
public class NullSmu : Smu
  {
    ///
    /// Machine generated parameterless constructor
    ///
    public NullSmu()
      {
      }

    /// <inheritdoc/>
    public NullSmu(Intrinsics.Channel channel)
        : base(channel, String.Empty)
      {
      }

    /// <summary>
    /// A single traits instance is shared by all NullSmu objects.
    /// </summary>
    private static readonly NullSmuTraits traits = new NullSmuTraits();
    /// <inheritdoc/>
    public override SmuTraits Traits
      {
        get { return NullSmu.traits; }
      }

    /// <inheritdoc/>
    public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
      {
        // The decoder keeps only the base behaviour with the given descriptor.
        return new NullSmuImDataDecoder(datumDscr);
      }

    /// <inheritdoc/>
    public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
      {
        // NullSmuVmDataDecoder is the voltage counterpart, created with the same descriptor.
        return new NullSmuVmDataDecoder(datumDscr);
      }

    /// <inheritdoc/>
    public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
      {
        // The descriptor marks this slot number as holding no real SMU.
        return ServiceInterface.SmuDescriptor.CreateNullSmu(number);
      }

    /// <inheritdoc/>
    protected override string GetModel()
      {
        // "NONE" is the model string reported for an empty unit.
        return "NONE";
      }
  }                   // class NullSmu


///////////////////////////////////////////////////////////////////////////////
// NullSmuImDataDecoder definition

/// <summary>A simulation data decoder.</summary>
///
public class NullSmuImDataDecoder : SmuMonitorDataDecoder
  {
    /// <summary>class library use only.</summary>
    public NullSmuImDataDecoder()
      {
      }

    /// <inheritdoc/>
    public NullSmuImDataDecoder(DatumDescriptor datumDscr)
        : base(datumDscr)
      {
      }
  }                  // class NullSmuImDataDecoder
} // namespace
