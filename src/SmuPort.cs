namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
/// <summary>
  /// Defines the basic control of the SMU.
  /// </summary>
  /// <remarks>
  /// <para>
  /// <b>SetUp/Clean Up:</b> None.
  /// </para>
  /// </remarks>
  public class SmuPort
    : ChannelUnitPort
  {
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public SmuPort()
    {
      // empty
    }

    /// <summary>
    /// Initializes a new instance of this class
    /// with the specified SMU.
    /// </summary>
    /// <param name="unit">Specify the SMU.</param>
    /// <exception cref="System.ArgumentNullException">
    /// The unit parameter is null.
    /// </exception>
    public SmuPort(HpSmu unit)
    : base(B1500.Verify.NotNull(unit).Channel)
    {
      // empty
    }


    /// <summary>
    /// Initializes a new instance of this class
    /// with the specified SMU.
    /// </summary>
    /// <param name="unit">Specify the SMU.</param>
    /// <exception cref="System.ArgumentNullException">
    /// The unit parameter is null.
    /// </exception>
    public SmuPort(Hp2910Smu unit)
    : base(B1500.Verify.NotNull(unit).Channel)
    {
      // empty
    }

    #region Inner methods

    /// <summary>
    /// Only checks the argument; idling sends nothing to the unit, so the channel keeps its present
    /// output state.
    /// </summary>
    protected override void IdleChannel(IControlUnitIO cuio)
    {
      Throw.ForNull(cuio);
    }

    #endregion
  }
}
