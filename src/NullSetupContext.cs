/*
 * Provides a setup context with no hardware behind it. It holds a clone of the unit configuration,
 * five NullControlUnitIO objects, a matrix context built from a default matrix configuration, an
 * empty retention collection and a selector flag. Cuio, in both interface forms, returns the first
 * of the five, and Clone goes through the protected copy constructor.
 */
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using B220 = Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
///////////////////////////////////////////////////////////////////////////////
// NullSetupContext definition

///
/// A class to help maintain state related intrinsic features of the B2902A.
/// Setup context consist of maintainance instrument information.
///
/// 
public class NullSetupContext : ISetupContext
  {
    private UnitConfiguration configuration;
    private IControlUnitIOCollection cuios;
    private B220.MatrixSetupContext matrix;
    private ChannelUnitPortCollection retention;
    private bool selectorSetting;

    /// constructor
    public NullSetupContext()
            :this(new UnitConfiguration())
      {
      }

    /// constructor with config
    public NullSetupContext(UnitConfiguration config)
      {
        // Verify.NotNull guards the argument before the configuration is cloned into this context.
        configuration = (UnitConfiguration)Verify.NotNull(config).Clone();
        cuios = new ControlUnitIOCollection();

        // max SMU installed case
        for (int i=0; i<5; i++) cuios.Add(new NullControlUnitIO());

        // The matrix context starts from a default matrix configuration.
        matrix = new B220.MatrixSetupContext(new B220.MatrixConfiguration());

        retention = new ChannelUnitPortCollection();

        this.selectorSetting = false;
      }

    ///
    /// <inheritdoc/>
    ///
    protected NullSetupContext(NullSetupContext x)
      {
        // The configuration and the CUIO collection are cloned and retention is copied into a new
        // collection, but the matrix context is the same object shared with the source.
        configuration = (UnitConfiguration)x.configuration.Clone();
        cuios = (IControlUnitIOCollection)x.cuios.Clone();
        matrix = x.matrix;
        retention = new ChannelUnitPortCollection(x.retention.ToArray());
        selectorSetting = x.selectorSetting;
      }

    /// properties
    /// <inheritdoc/>
    public UnitConfiguration Configuration
      {
        get { return configuration; }
      }

    /// <inheritdoc/>
    public IControlUnitIOCollection Cuios
      {
        get { return cuios; }
      }

    /// <inheritdoc/>
    public IControlUnitIO Cuio
      {
        // Returns index 0 of the five created by the constructor.
        get { return cuios[0]; }
      }

    Models.Spa.Primitives.IControlUnitIO Models.Spa.Primitives.ISetupContext.Cuio
      {
        get { return cuios[0]; }
      }

    /// <inheritdoc/>
    public ChannelUnitPortCollection Retention
      {
        get { return retention; }
      }

    /// <inheritdoc/>
    public Intrinsics.IntegTimeHs HsAdcSetting
      { 
        // No high-speed ADC setting is kept: the getter returns null and the setter discards the
        // value.
        get { return null; }
        set { }
      }

    /// <inheritdoc/>
    public B220.IMatrixSetupContext Matrix
      {
        get { return matrix; }
      }

    /// <inheritdoc/>
    public bool SelectorSetting
      {
        get { return selectorSetting; }
        set { selectorSetting = value; }
      }

    /// methods
    /// <inheritdoc/>
    public ResourceDescriptorSet GetResourceDescriptors()
      {
        // Resource descriptors come from the configuration's map.
        return  configuration.Map.GetResourceDescriptors();
      }

    /// <inheritdoc/>
    public void BuildProc() { }

    /// <inheritdoc/>
    public object Clone()
      {
        return new NullSetupContext(this);
      }
  }               // class NullSetupContext
} // namespace
