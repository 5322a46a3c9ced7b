/*
 * Defines an abstract voltage-sweep setup that drives a primary SMU together with a sync SMU.
 * Public properties and explicit implementations of the primary and sync sweep interfaces forward
 * to abstract Get/Set methods that derived classes supply. The sync offset and ratio are the only
 * sweep values stored here, and they are rounded when read or written through the interface.
 * SetSyncDomain runs before the sync start or stop is read, and again after offset or ratio
 * change. The IO properties give XmlSerializer plain numbers and codes, and derived classes turn
 * the setup into command arrays.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
		using DataModels;
		using Intrinsics;
		using ServiceInterface;
		using Xml = System.Xml.Serialization;

		public abstract class SmuVSweepIntrinsic: SetupIntrinsic, ISmuPrimVSweepIntrinsic, ISmuSyncVSweepIntrinsic {

				#region Nested Types

				/// <summary>
				/// Default values for a sweep: auto ranging, 101 steps, start 0, stop 1, offset 0,
				/// ratio 1, compliance 0.1 and power compliance 0.
				/// </summary>
				public class Default {
						public static readonly TelbeTo.Intrinsics.SmuVsRanging Ranging = SmuVsRanging.VsAuto;
						public const int Step = 101;
						public const double Start = 0;
						public const double Stop = 1;
						public const double Offset = 0;
						public const double Ratio = 1;
						public const double Compliance = 0.1;
						public const double PowerCompliance = 0;
				}

				#endregion

				/// <summary>
				/// Resolution passed to CreateQualifiedDouble whenever the sync ratio is read or
				/// written, so the stored ratio is the value that call returns for this grid.
				/// </summary>
				protected const double ratioResolution = 0.001;
				private Smu primSmu;
				private Smu syncSmu;
				/// <summary>
				/// The sync offset and ratio live here rather than in a subclass. The constructor
				/// starts them at 0 and 1, and the null fallbacks of the sync setters use the same
				/// two values.
				/// </summary>
				protected double offset, ratio;

				/// <summary>
				/// The primary SMU is required, and Throw.ForNull rejects null. A null sync SMU is
				/// replaced by a VirtualSmu, so SyncSmu and SyncTraits always have an object to
				/// read.
				/// </summary>
				protected SmuVSweepIntrinsic(Smu primSmu, Smu syncSmu) {
						Throw.ForNull(primSmu);
						this.primSmu = primSmu;
						this.syncSmu = syncSmu == null ? new VirtualSmu() : syncSmu;
						this.offset = 0;
						this.ratio = 1;
				}

				/// <summary>
				/// Copies the SMUs, offset and ratio from x, and lets the base constructor copy the
				/// base state.
				/// </summary>
				protected SmuVSweepIntrinsic(SmuVSweepIntrinsic x): base(x) {
						this.primSmu = x.primSmu;
						this.syncSmu = x.syncSmu;
						this.offset = x.offset;
						this.ratio = x.ratio;
				}

				#region SmuIntrinsic Memebels
				[Xml::XmlIgnore]
				public Smu PrimSmu {
						get { return this.primSmu; }
						// Unlike the constructor, the setter does not fall back to a VirtualSmu:
						// Verify.NotNull gets the null value.
						set { this.primSmu = Verify.NotNull(value); }
				}

				[Xml::XmlIgnore]
				public Smu SyncSmu {
						get { return this.syncSmu; }
						// The same null check applies to the sync SMU once it has been
						// constructed.
						set { this.syncSmu = Verify.NotNull(value); }
				}

				[Xml::XmlIgnore]
				public virtual SmuTraits PrimTraits {
						get { return primSmu.Traits; }
				}

				[Xml::XmlIgnore]
				public virtual SmuTraits SyncTraits {
						get { return syncSmu.Traits; }
				}
				#endregion

				#region Sweep
				public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SweepMode Mode {
						get { return GetMode(); }
				}

				[Xml::XmlIgnore]
				public IDescriptor Locus {
						get { return GetLocus(); }
						set { SetLocus(value); }
				}

				[Xml::XmlIgnore]
				public IDescriptorSet Loci {
						get { return TelbeTo.Intrinsics.SweepMode.Loci; }
				}

				/// <summary>
				/// Scale is the one sweep property serialized as an element. It is written as
				/// either a Decadal10Series or a LinearSeries element, depending on its runtime
				/// type.
				/// </summary>
				[Xml::XmlElement(typeof(Decadal10Series)), Xml::XmlElement(typeof(LinearSeries))]
				public Series Scale {
						get { return GetScale(); }
						set { SetScale(value); }
				}

				[Xml::XmlIgnore]
				public SeriesSet Scales {
						get { return GetScales(); }
				}

				public int Step {
						get { return GetStep(); }
						set { SetStep(value); }
				}

				/// <summary>
				/// The locus, the primary and the sync values as codes and numbers, the forms
				/// XmlSerializer keeps; the sync offset and ratio are stored as they are.
				/// </summary>
				public int LocusCode { get { return GetMode().Code; } set { SetLocus(TelbeTo.Intrinsics.SweepMode.Decode(value).Locus); } }
				/// <summary>
				/// The setter wraps the raw double in a new QualifiedDouble and passes it through
				/// the subclass setter, so subclass checks on the primary start apply on load too.
				/// </summary>
				public double PrimStartIO { get { return GetPrimStart().Value; } set { SetPrimStart(new QualifiedDouble(value)); } }
				public double PrimStopIO { get { return GetPrimStop().Value; } set { SetPrimStop(new QualifiedDouble(value)); } }
				public double PrimComplianceIO { get { return GetPrimCompliance().Value; } set { SetPrimCompliance(new QualifiedDouble(value)); } }
				public double PrimPowerComplianceIO { get { return GetPrimPowerCompliance().Value; } set { SetPrimPowerCompliance(new QualifiedDouble(value)); } }
				/// <summary>
				/// Reads and writes the field directly, without the rounding or the SetSyncDomain
				/// call that the interface Offset accessors perform.
				/// </summary>
				public double SyncOffsetIO { get { return this.offset; } set { this.offset = value; } }
				public double SyncRatioIO { get { return this.ratio; } set { this.ratio = value; } }
				public double SyncComplianceIO { get { return GetSyncCompliance().Value; } set { SetSyncCompliance(new QualifiedDouble(value)); } }
				public double SyncPowerComplianceIO { get { return GetSyncPowerCompliance().Value; } set { SetSyncPowerCompliance(new QualifiedDouble(value)); } }

				/// <summary>
				/// The step count multiplied by the mode's coefficient. For example, 101 steps with
				/// a coefficient of 2 give 202 samples.
				/// </summary>
				public int SampleCount {
						get { return GetStep() * GetMode().SampleCountCoeff; }
				}

				public abstract SmuVSweepIntrinsic Inspect();
				public abstract Intrinsics.ICommand[][] ToCommands();
				#endregion

				#region PrimaryVSweep
				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging ISmuPrimVSweepIntrinsic.Ranging {
						get { return GetPrimRanging(); }
						set { SetPrimRanging(value); }
				}

				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet ISmuPrimVSweepIntrinsic.Rangings {
						get { return GetPrimRangings(); }
				}
				#endregion

				#region SyncVSweep
				IQualifiedDouble ISmuSyncVSweepIntrinsic.Offset {
						get { return GetSyncOffset(); }
						set { SetSyncOffset(value); }
				}

				IQualifiedDouble ISmuSyncVSweepIntrinsic.Ratio {
						get { return GetSyncRatio(); }
						set { SetSyncRatio(value); }
				}
				#endregion

				#region Primary VSweep
				IQualifiedDouble ISmuPrimVSweepIntrinsic.Start {
						get { return GetPrimStart(); }
						set { SetPrimStart(value); }
				}

				IQualifiedDouble ISmuPrimVSweepIntrinsic.Stop {
						get { return GetPrimStop(); }
						set { SetPrimStop(value); }
				}

				IQualifiedDouble ISmuPrimVSweepIntrinsic.Compliance {
						get { return GetPrimCompliance(); }
						set { SetPrimCompliance(value); }
				}

				double ISmuPrimVSweepIntrinsic.ComplianceLimit {
						get { return GetPrimComplianceLimit(); }
				}

				IQualifiedDouble ISmuPrimVSweepIntrinsic.PowerCompliance {
						get { return GetPrimPowerCompliance(); }
						set { SetPrimPowerCompliance(value); }
				}

				/// <summary>
				/// Runs only for a LinearSeries scale. AjustStepByResolution gets the primary
				/// start, stop and requested step. If the requested step count is greater than the
				/// count it returns, the sweep is rejected with
				/// TooSmallStepWidthForPrimarySweepException.
				/// </summary>
				protected void AssertPrimKeepingResolution() {
						if(GetScale() is LinearSeries && GetStep() > AjustStepByResolution(this.GetPrimStart(), this.GetPrimStop(), this.GetStep())) {
								throw new TooSmallStepWidthForPrimarySweepException();
						}
				}
				#endregion

				#region Sync VSweep
				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging ISmuSyncVSweepIntrinsic.Ranging {
						get { return GetSyncRanging(); }
						set { SetSyncRanging(value); }
				}

				Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet ISmuSyncVSweepIntrinsic.Rangings {
						get { return GetSyncRangings(); }
				}

				IQualifiedDouble ISmuSyncVSweepIntrinsic.Start {
						// Sync start and stop have no setter here. Each read first calls
						// SetSyncDomain and only then asks the subclass for the value.
						get { SetSyncDomain(); return GetSyncStart(); }
				}

				IQualifiedDouble ISmuSyncVSweepIntrinsic.Stop {
						get { SetSyncDomain(); return GetSyncStop(); }
				}

				IQualifiedDouble ISmuSyncVSweepIntrinsic.Compliance {
						get { return GetSyncCompliance(); }
						set { SetSyncCompliance(value); }
				}

				IQualifiedDouble ISmuSyncVSweepIntrinsic.PowerCompliance {
						get { return GetSyncPowerCompliance(); }
						set { SetSyncPowerCompliance(value); }
				}

				/// <summary>
				/// The offset is rounded to the resolution of the sync source range, which is read
				/// only after SetSyncDomain has run. The rounded value is written back into the
				/// field, so reading has a side effect. SetSyncDomain runs a second time because
				/// the offset may have changed.
				/// </summary>
				private IQualifiedDouble GetSyncOffset() {
						SetSyncDomain();
						var res = CreateQualifiedDouble(this.offset, GetSyncSourceRange().Resolution);
						this.offset = res.Value;
						SetSyncDomain();
						return res;
				}

				/// <summary>
				/// A null value sets the offset to 0. The raw offset is stored and SetSyncDomain
				/// runs before the range resolution is read. The rounded offset is then stored and
				/// SetSyncDomain runs again with it.
				/// </summary>
				private void SetSyncOffset(IQualifiedDouble value) {
						this.offset = value == null ? 0 : value.Value;
						SetSyncDomain();
						this.offset = CreateQualifiedDouble(this.offset, GetSyncSourceRange().Resolution).Value;
						SetSyncDomain();
				}

				/// <summary>
				/// The ratio uses the fixed ratioResolution, so no SetSyncDomain call is needed
				/// before rounding. The rounded value is stored and the domain is then set with it.
				/// </summary>
				private IQualifiedDouble GetSyncRatio() {
						var res = CreateQualifiedDouble(this.ratio, ratioResolution);
						this.ratio = res.Value;
						SetSyncDomain();
						return res;
				}

				/// <summary>
				/// A null value becomes a ratio of 1, which is rounded with ratioResolution before
				/// SetSyncDomain runs.
				/// </summary>
				private void SetSyncRatio(IQualifiedDouble value) {
						this.ratio = CreateQualifiedDouble(value == null ? 1 : value.Value, ratioResolution).Value;
						SetSyncDomain();
				}

				/// <summary>
				/// Same check as AssertPrimKeepingResolution, using the sync start and stop
				/// instead. A failure throws TooSmallStepWidthForSyncSweepException, so callers can
				/// tell which channel failed.
				/// </summary>
				protected void AssertSyncKeepingResolution() {
						if(GetScale() is LinearSeries && GetStep() > AjustStepByResolution(this.GetSyncStart(), this.GetSyncStop(), this.GetStep())) {
								throw new TooSmallStepWidthForSyncSweepException();
						}
				}
				#endregion

				#region (abstract) Sweep
				protected abstract SweepMode GetMode();
				protected abstract IDescriptor GetLocus();
				protected abstract void SetLocus(IDescriptor value);
				protected abstract Series GetScale();
				protected abstract void SetScale(Series value);
				protected abstract SeriesSet GetScales();
				protected abstract int GetStep();
				protected abstract void SetStep(int value);
				#endregion

				#region (abstract) Primary VSweep

				#region Ranging
				protected abstract SmuVsRanging GetPrimRanging();
				protected abstract void SetPrimRanging(SmuVsRanging value);
				protected abstract SmuVsRangingSet GetPrimRangings();
				#endregion

				#region Domain
				protected abstract IQualifiedDouble GetPrimStart();
				protected abstract void SetPrimStart(IQualifiedDouble value);
				protected abstract IQualifiedDouble GetPrimStop();
				protected abstract void SetPrimStop(IQualifiedDouble value);
				#endregion

				#region Compliances
				protected abstract IQualifiedDouble GetPrimCompliance();
				protected abstract void SetPrimCompliance(IQualifiedDouble value);
				protected abstract double GetPrimComplianceLimit();
				protected abstract IQualifiedDouble GetPrimPowerCompliance();
				protected abstract void SetPrimPowerCompliance(IQualifiedDouble value);
				#endregion

				#endregion

				#region (abstract) Sync VSweep
				protected abstract SmuVsRanging GetSyncRanging();
				protected abstract void SetSyncRanging(SmuVsRanging value);
				protected abstract SmuVsRangingSet GetSyncRangings();
				/// <summary>
				/// Called by the sync offset, ratio, start and stop accessors above, before reading
				/// sync values and after any change to offset or ratio.
				/// </summary>
				protected abstract void SetSyncDomain();
				/// <summary>
				/// Source range of the sync SMU. Only its Resolution is used in this class, for
				/// rounding the offset.
				/// </summary>
				protected abstract SmuVsRange GetSyncSourceRange();
				protected abstract IQualifiedDouble GetSyncStart();
				protected abstract IQualifiedDouble GetSyncStop();
				protected abstract IQualifiedDouble GetSyncCompliance();
				protected abstract void SetSyncCompliance(IQualifiedDouble value);
				protected abstract IQualifiedDouble GetSyncPowerCompliance();
				protected abstract void SetSyncPowerCompliance(IQualifiedDouble value);
				#endregion
		}
}
