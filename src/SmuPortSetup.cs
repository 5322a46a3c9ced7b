using System;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.License;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
/// <summary>
/// Represents the TelbeTo SMU setting.
/// </summary>
/// <remarks>
/// Do not derive from this class in your program.
/// </remarks>
public class SmuPortSetup : ChannelUnitPortSetup, ISmuPortSetup
	{
	/// <summary>
	/// Initializes a new instance of the <see cref="SmuPortSetup"/> class.
	/// </summary>
	/// <remarks>
	/// The object constructed has an unspecified value of <see cref="ISmuPortSetup.SmuDscr"/>.
	/// Typically you need to specify this to make this setting complete.
	/// </remarks>
	public SmuPortSetup():
		this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
		{
		}
	/// <summary>
	/// Initializes a new instance of the <see cref="SmuPortSetup"/> class.
	/// </summary>
	/// <param name="context">
	/// The environment in which the parent test program is executed.
	/// </param>
	/// <param name="smuDscr">
	/// Specifies the <see cref="ISmuPortSetup.SmuDscr"/> value.
	/// </param>
	public SmuPortSetup(ISetupContext context, SmuDescriptor smuDscr):
		base(context)
		{
		// A null descriptor is rejected here, so smuDscr is never null after construction.
		Verify.NotNull(smuDscr);
		this.smuDscr = smuDscr;
		// Defaults: filter inserted, low terminal grounded, high capacitance mode off.
		this.filter = Switch.On;
		this.lowState = LowStateSwitch.Grounded;
		this.highCap = Switch.Off;
		}
	/// <summary>Copy ctor.</summary>
	protected SmuPortSetup(SmuPortSetup x):
		base(x)
		{
		// The descriptor is cloned so the copy and the source can change their SMU independently;
		// the switch fields are shared as they stand.
		this.smuDscr = (SmuDescriptor)x.smuDscr.Clone();
		this.filter = x.filter;
		this.lowState = x.lowState;
		this.highCap = x.highCap;
		}
	ISmuDescriptor ISmuPortSetup.SmuDscr
		{
		get {
			return this.SmuDscr;
			}
		}
	/// <summary>The SMU description.</summary>
	/// <value>
	/// The SMU description, which specifies what SMU to be used with the test run.
	/// The default setting is a virtual type SMU descriptor;
	/// so particulars of the device must be specified.
	/// </value>
	/// <exception cref="ArgumentNullException">
	/// Attempt to set <b>null</b> to this property.
	/// </exception>
	public virtual SmuDescriptor SmuDscr
		{
		get {
			return this.smuDscr;
			}
		set {
			this.SetSmuDscr(Verify.NotNull(value));
			}
		}
	/// <exclude/>
	public override bool Mutable
		{
		get {
			return base.Mutable;
			}
		}

	/// <summary>Always returns 0Ohm descriptor.</summary>
	/// <value>The argument of this property shall be <see cref="Resistor.R0Ohm"/>.</value>
	/// <exclude/>
	public DataModels.IDescriptor SeriesResistor
		{
		get {
			return Resistor.R0Ohm;
			}
		set {
			}
		}
	/// <summary>Always returns singleton with 0Ohm descriptor.</summary>
	/// <value>The value of this property cannot be set.</value>
	/// <exclude/>
	public DataModels.IDescriptorSet SeriesResistors
		{
		get {
			return Resistor.SetR0Ohm;
			}
		}
	/// <summary>The measurement path configuration of <see cref="TelbeTo"/>.</summary>
	/// <value>
	/// Specifies whether the low-pass filter, <c>OUTPut:FILTer</c>, is inserted or not.
	/// The default is <see cref="Switch.On"/>, that is, filter is inserted.
	/// Such appropriate settings, that are vendor-specific,
	/// is automatically made additional to specified by this property.
	/// </value>
	public DataModels.IDescriptor Filter
		{
		get {
			return this.filter;
			}
		set {
			// Anything other than Switch.On, including null or a foreign descriptor, is stored as
			// Switch.Off.
			this.SetFilter(Switch.On.Equals(value)? Switch.On: Switch.Off);
			}
		}
	/// <summary>Returns a singleton of type <see cref="Switch.Set"/>.</summary>
	/// <value>The value of this property cannot be set.</value>
	public DataModels.IDescriptorSet Filters
		{
		get {
			return Switch.Set;
			}
		}
	/// <summary>Always returns an OFF comparison with no alias value.</summary>
	/// <value>
	/// The argument of this property is silently discarded
	/// (Not <see cref="NotImplementedException"/>).
	/// </value>
	/// <exclude/>
	public DataModels.IQualifiedDouble OutputVoltageComparison
		{
		get {
			return new DataModels.QualifiedDoubleWithAlias("OFF");
			}
		set {
			}
		}
	/// <summary>Always returns zero-length array.</summary>
	/// <value>The value of this property cannot be set.</value>
	/// <exclude/>
	public DataModels.IQualifiedDouble[] OutputVoltageComparisons
		{
		get {
			return new DataModels.IQualifiedDouble[0];
			}
		}
	/// <summary>The DC Force/Monitor Low terminal state.</summary>
	/// <value>
	/// Specifies the DC Force/Monitor Low terminal state, either grounded or floating.
	/// The default is <see cref="LowStateSwitch.Grounded"/>, that is, grounded.
	/// </value>
	public DataModels.IDescriptor LowState
		{
		get {
			return this.lowState;
			}
		set {
			// Anything other than Grounded, including null, is stored as Floating.
			this.SetLowState(LowStateSwitch.Grounded.Equals(value)?
				LowStateSwitch.Grounded: LowStateSwitch.Floating);
			}
		}
	/// <summary>Returns a singleton of type <see cref="LowStateSwitch.Set"/>.</summary>
	/// <value>The value of this property cannot be set.</value>
	public DataModels.IDescriptorSet LowStates
		{
		get {
			return LowStateSwitch.Set;
			}
		}
	/// <summary>The high capacitance mode.</summary>
	/// <value>
	/// Specifies whether the high capacitance mode is enabled or not.
	/// The default is <see cref="Switch.Off"/>, that is, disabled.
	/// </value>
	public DataModels.IDescriptor HighCap
		{
		get {
			return this.highCap;
			}
		set {
			// Anything other than Switch.On, including null, is stored as Switch.Off.
			this.SetHighCap(Switch.On.Equals(value)? Switch.On: Switch.Off);
			}
		}
	/// <summary>Returns a singleton of type <see cref="Switch.Set"/>.</summary>
	/// <value>The value of this property cannot be set.</value>
	public DataModels.IDescriptorSet HighCaps
		{
		get {
			return Switch.Set;
			}
		}

	/// <summary>Copies of the object.</summary>
	/// <returns>
	/// A new copy of this setting.
	/// </returns>
	public override object Clone()
		{
		return new SmuPortSetup(this);
		}
	/// <summary>Implements base-class method.</summary>
	/// <exclude/>
	public override void SetUp()
		{
		// When the descriptor maps to no SMU in this context, nothing is written to the
		// instrument.
		Smu smu = MapInCtxt(this.smuDscr);
		if (smu is NullSmu) {
			return;
			}

		OutpFiltLpasStat outpFiltLpasStat;
		// With the filter on, the low-pass state is enabled first and then automatic filter mode
		// is enabled on the same channel.
		if (this.filter.Equals(Switch.On)) {
			OutpFiltAutoOn outpFiltAutoOn = new OutpFiltAutoOn();
			outpFiltLpasStat = new OutpFiltLpasStatOn();
			outpFiltLpasStat.Channel
				= outpFiltAutoOn.Channel
				= smu.Channel;
			Context.Cuios[smu.Channel.FrameIndex].Write(outpFiltLpasStat);
			Context.Cuios[smu.Channel.FrameIndex].Write(outpFiltAutoOn);
			}
		else {
			outpFiltLpasStat = new OutpFiltLpasStatOff();
			outpFiltLpasStat.Channel = smu.Channel;
			Context.Cuios[smu.Channel.FrameIndex].Write(outpFiltLpasStat);
			}

		OutpLowQ outpLowQ = new OutpLowQ();
		outpLowQ.Channel = smu.Channel;
		// The low terminal state is read back first so the output is toggled only when the state
		// actually has to change.
		OutpLowQR outpLowR = OutpLowQR.Parse(
			Context.Cuios[smu.Channel.FrameIndex].QueryAsString(outpLowQ, 10000));
		bool g = this.lowState.Equals(LowStateSwitch.Grounded);
		if (outpLowR.Grounded != g) {

			OutpQ outpQ = new OutpQ();
			outpQ.Channel = smu.Channel;
			// The output state is remembered so it can be restored after the low terminal is
			// switched.
			OutpQR outpR = OutpQR.Parse(
				Context.Cuios[smu.Channel.FrameIndex].QueryAsString(outpQ, 10000));
			if (outpR.State) {
				// The low terminal is switched only while the output is off; an enabled output is
				// turned off first.
				Context.Cuios[smu.Channel.FrameIndex].Write(new Outp(false, smu.Channel));
				}

			if (g) {
				OutpLowGro outpLowGro = new OutpLowGro();
				outpLowGro.Channel = smu.Channel;
				Context.Cuios[smu.Channel.FrameIndex].Write(outpLowGro);
				}
			else {
				OutpLowFlo outpLowFlo = new OutpLowFlo();
				outpLowFlo.Channel = smu.Channel;
				Context.Cuios[smu.Channel.FrameIndex].Write(outpLowFlo);
				}

			// The output is turned back on only if it was on before, so a channel that was off
			// stays off.
			if (outpR.State) {
				Context.Cuios[smu.Channel.FrameIndex].Write(new Outp(true, smu.Channel));
				}
			}

		if (this.highCap.Equals(Switch.On)) {
			// High capacitance mode is preceded by setting the source function to voltage on the
			// same channel.
			SourFuncModeVolt sourFuncModeVolt = new SourFuncModeVolt();
			sourFuncModeVolt.Channel = smu.Channel;
			OutpHcapOn outpHcapOn = new OutpHcapOn();
			outpHcapOn.Channel = smu.Channel;
			Context.Cuios[smu.Channel.FrameIndex].Write(sourFuncModeVolt);
			Context.Cuios[smu.Channel.FrameIndex].Write(outpHcapOn);
			}
		else {
			OutpHcapOff outpHcapOff = new OutpHcapOff();
			outpHcapOff.Channel = smu.Channel;
			Context.Cuios[smu.Channel.FrameIndex].Write(outpHcapOff);
			}
		}
	/// <summary>Implements base-class method.</summary>
	/// <exclude/>
	protected override ResourceDescriptor GetResDscr()
		{
		// The resource is the SMU descriptor, so the base class resolves this setup by its SMU.
		return this.smuDscr;
		}

	private void SetSmuDscr(SmuDescriptor value)
		{
		this.smuDscr = value;
		}
	private void SetFilter(Switch value)
		{
		this.filter = value;
		}
	private void SetLowState(LowStateSwitch value)
		{
		this.lowState = value;
		}
	private void SetHighCap(Switch value)
		{
		this.highCap = value;
		}

	private SmuDescriptor smuDscr;
	private Intrinsics.Switch filter;
	private LowStateSwitch lowState;
	private Intrinsics.Switch highCap;
	}


}
