/*
 * Defines the shared contract for an SMU that drives a primary sweep. Derived classes supply the
 * sweep shape, compliance limits, datum selection and descriptor storage through abstract members,
 * while this base adds a null-checked SmuDscr, a power-compliance predicate and helpers. A derived
 * class may link one SmuBiasSetup with Associate. FixUpBias then copies the hold bias into it and,
 * when power compliance is positive, narrows its compliance to the current that power allows.
 */
using System;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
/// <summary>
/// Represents the common part of primary sweep setup with an SMU,
/// that is an SMU's capable of varying the output.
/// </summary>
public abstract class SmuPrimarySweepSetup: Setup, ISmuPrimarySweepSetup
	{
	/// <exclude/>
	public abstract bool PrimaryPulsed {
		get;
		set;
		}
	/// <exclude/>
	public abstract bool SynchronousPulsed {
		get;
		set;
		}
	/// <exclude/>
	public abstract string DatumName
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IDescriptor Locus
		{
		get;
		set;
		}
	/// <exclude/>
	public abstract DataModels.IDescriptorSet Loci
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IDescriptor Scale
		{
		get;
		set;
		}
	/// <exclude/>
	public abstract DataModels.IDescriptorSet Scales
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble Start
		{
		get;
		set;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble[] Starts
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble Stop
		{
		get;
		set;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble[] Stops
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble StepWidth
		{
		get;
		set;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble[] StepWidths
		{
		get;
		}
	/// <exclude/>
	public abstract DataModels.IQualifiedDouble StepCount
		{
		get;
		}
	/// <exclude/>
	public abstract int SampleCount
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble Compliance
		{
		get;
		set;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble[] Compliances
		{
		get;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble PowerCompliance
		{
		get;
		set;
		}
	/// <exclude/>
	[System.Xml.Serialization.XmlIgnore]
	public abstract DataModels.IQualifiedDouble[] PowerCompliances
		{
		get;
		}
	/// <exclude/>
	public abstract SmuSynchronousSweepSetup Synchronous
		{
		get;
		}
	/// <summary>
	/// The interface view returns the same abstract Synchronous object, typed as the interface.
	/// </summary>
	ISmuSynchronousSweepSetup ISmuPrimarySweepSetup.Synchronous
		{
		get {
			return this.Synchronous;
			}
		}
	/// <exclude/>
	public abstract void ClearSynchronous();
	/// <exclude/>
	public abstract void Inspect();
	/// <exclude/>
	public abstract void CollectData(DataModels.DatumDescriptorSet collection);
	/// <exclude/>
	public abstract SmuSourceDataGenerator SelectDatum(DataModels.DatumDescriptorSet selection);

	/// <summary>SMU description.</summary>
	public SmuDescriptor SmuDscr
		{
		get {
			return this.GetSmuDscr();
			}
		set {
			this.SetSmuDscr(Verify.NotNull(value));
			}
		}
	/// <summary>
	/// Both this interface getter and the public property read through the abstract GetSmuDscr, so
	/// a derived class keeps the descriptor in one place.
	/// </summary>
	ISmuDescriptor ISmuPrimarySweepSetup.SmuDscr
		{
		get {
			return this.GetSmuDscr();
			}
		}
	/// <summary>Predicate returning whether power compliance is specified or not.</summary>
	public virtual bool PowerCompliant
		{
		get {
			// True unless SetupIntrinsic.IsPwrCmpOff recognizes the current power compliance value
			// as the off setting.
			return ! SetupIntrinsic.IsPwrCmpOff(this.PowerCompliance.Value);
			}
		}
	/// <summary>To be called before each test run.</summary>
	public virtual void ConfineSourceRange()
		{
		}

	/// <exclude/>
	protected SmuPrimarySweepSetup(ISetupContext context):
		base(context)
		{
		this.bias = null;
		}
	/// <exclude/>
	protected SmuPrimarySweepSetup(SmuPrimarySweepSetup x):
		base(x)
		{
		// A copy does not inherit the source's bias link, so the derived copy must call Associate
		// again if FixUpBias should act on it.
		this.bias = null;
		}
	/// <exclude/>
	protected abstract SmuDescriptor GetSmuDscr();
	/// <exclude/>
	protected abstract void SetSmuDscr(SmuDescriptor value);
	/// <exclude/>
	protected abstract DataModels.IQualifiedDouble GetHoldBias();

	/// <exclude/>
	protected void ParseAsPowerCompliance(string symbol)
		{
		// The value is assigned through the abstract PowerCompliance setter, so the derived
		// class's own storage applies.
		this.PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
		}
	/// <exclude/>
	protected void Associate(SmuBiasSetup bias)
		{
		this.bias = bias;
		}
	/// <exclude/>
	protected void FixUpBias()
		{
		// Without an associated bias, nothing is changed.
		if (this.bias == null) {
			return;
			}
		// Source is set first because the power-limited compliance below divides by it.
		this.bias.Source = this.GetHoldBias();
		if (this.PowerCompliance.Value > 0.0) {
			// With a power compliance of 0.1 and a source of 2, the limit is 0.05, and an existing
			// compliance of 0.1 becomes 0.05. With a source of 0, the double division gives
			// infinity, so Min keeps the existing magnitude.
			this.bias.Compliance = new DataModels.FullScaleQualifiedDouble(
				Math.Min(
					Math.Abs(this.PowerCompliance.Value / this.bias.Source.Value),
					Math.Abs(this.bias.Compliance.Value)));
			}
		}

	private SmuBiasSetup bias;
	}


}
