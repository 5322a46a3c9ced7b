/*
 * Describes a current sweep on a primary SMU paired with a synchronous SMU, and exposes it through
 * a shared sweep surface and two explicitly implemented interfaces, one for each SMU. Most
 * properties only forward to protected abstract get/set hooks that a subclass fills in. The class
 * stores just the sync offset and ratio itself; the sync start and stop come from the subclass. So
 * every read or write of offset, ratio, sync start or sync stop calls SetSyncDomain before or
 * after it, keeping the derived sync range in step. Object-typed properties are marked XmlIgnore,
 * and their serialized form travels through the plain numeric IO properties.
 */
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.ObjectModels;
using Verify = Agilent.B1500.DataModels.Verify;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives {
    public abstract class SmuISweepIntrinsic : SetupIntrinsic, ISmuPrimISweepIntrinsic, ISmuSyncISweepIntrinsic {
        /// <summary>
        /// Fallback values; SetSyncOffset and SetSyncRatio use Offset and Ratio when they are
        /// handed null.
        /// </summary>
        public class Default {
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;
            public const int Step = 101;
            public const double Start = 0.000000;
            public const double Stop = 0.0001;
            public const double Offset = 0.000000;
            public const double Ratio = 1;
            public const double Compliance = 1.000000;
            public const double PowerCompliance = 0.000000;
        }

        /// <summary>
        /// Fixed resolution given to CreateQualifiedDouble for the ratio. Unlike the offset, the
        /// ratio does not depend on the sync source range.
        /// </summary>
        protected const double ratioResolution = 0.001;
        private Smu primSmu;
        private Smu syncSmu;
        protected double offset;
        protected double ratio;

        protected SmuISweepIntrinsic(Smu primSmu, Smu syncSmu) {
            Throw.ForNull(primSmu);
            this.primSmu = primSmu;
            // A null sync SMU is replaced by a VirtualSmu, so SyncSmu and SyncTraits can be read
            // without a null check. Later assignments through the SyncSmu setter are checked by
            // Verify.NotNull instead.
            this.syncSmu = (syncSmu == null) ? new VirtualSmu() : syncSmu;
            // These start values equal Default.Offset and Default.Ratio.
            offset = 0;
            ratio = 1;
        }

        /// <summary>
        /// Copy constructor. The new instance refers to the same Smu objects as x, while offset and
        /// ratio are copied by value.
        /// </summary>
        protected SmuISweepIntrinsic(SmuISweepIntrinsic x) : base(x) {
            primSmu = x.primSmu;
            syncSmu = x.syncSmu;
            offset = x.offset;
            ratio = x.ratio;
        }

        [XmlIgnore]
        public Smu PrimSmu {
            get { return primSmu; }
            set { primSmu = Verify.NotNull(value); }
        }

        [XmlIgnore]
        public Smu SyncSmu {
            get { return syncSmu; }
            set { syncSmu = Verify.NotNull(value); }
        }

        [XmlIgnore]
        public virtual SmuTraits PrimTraits {
            get { return primSmu.Traits; }
        }

        [XmlIgnore]
        public virtual SmuTraits SyncTraits {
            get { return syncSmu.Traits; }
        }

        /// <summary>
        /// Implemented by subclasses; this class never calls it.
        /// </summary>
        public abstract SmuISweepIntrinsic Inspect();

        /// <summary>
        /// Implemented by subclasses. The resolution asserts below are protected helpers for
        /// building the commands.
        /// </summary>
        public abstract ICommand[][] ToCommands();

        #region from ISmuISweepIntrinsic

        public SweepMode Mode {
            get { return GetMode(); }
        }

        [XmlIgnore]
        public IDescriptor Locus {
            get { return GetLocus(); }
            set { SetLocus(value); }
        }

        [XmlIgnore]
        public IDescriptorSet Loci {
            // Comes from the static SweepMode.Loci, so it is the same set for every instance.
            get { return SweepMode.Loci; }
        }

        [XmlElement(typeof(Decadal10Series)), XmlElement(typeof(LinearSeries))]
        public Series Scale {
            get { return GetScale(); }
            set { SetScale(value); }
        }

        [XmlIgnore]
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
        public int LocusCode { get { return GetMode().Code; } set { SetLocus(SweepMode.Decode(value).Locus); } }
        public double PrimStartIO { get { return GetPrimStart().Value; } set { SetPrimStart(new QualifiedDouble(value)); } }
        public double PrimStopIO { get { return GetPrimStop().Value; } set { SetPrimStop(new QualifiedDouble(value)); } }
        public double PrimComplianceIO { get { return GetPrimCompliance().Value; } set { SetPrimCompliance(new QualifiedDouble(value)); } }
        public double PrimPowerComplianceIO { get { return GetPrimPowerCompliance().Value; } set { SetPrimPowerCompliance(new QualifiedDouble(value)); } }
        public double SyncOffsetIO { get { return this.offset; } set { this.offset = value; } }
        public double SyncRatioIO { get { return this.ratio; } set { this.ratio = value; } }
        public double SyncComplianceIO { get { return GetSyncCompliance().Value; } set { SetSyncCompliance(new QualifiedDouble(value)); } }
        public double SyncPowerComplianceIO { get { return GetSyncPowerCompliance().Value; } set { SetSyncPowerCompliance(new QualifiedDouble(value)); } }

        /// <summary>
        /// The step count is scaled by the mode's coefficient. For example, 101 steps with a
        /// coefficient of 2 gives 202 samples.
        /// </summary>
        public int SampleCount {
            get { return GetStep() * GetMode().SampleCountCoeff; }
        }
        #endregion
        #region from ISmuPrimISweepIntrinsic

        /// <summary>
        /// Explicit implementations: primary and sync members share names like Ranging and Start,
        /// so they can be reached only by casting to the matching interface.
        /// </summary>
        SmuIsRanging ISmuPrimISweepIntrinsic.Ranging {
            get { return GetPrimRanging(); }
            set { SetPrimRanging(value); }
        }

        SmuIsRangingSet ISmuPrimISweepIntrinsic.Rangings {
            get { return GetPrimRangings(); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Start {
            get { return GetPrimStart(); }
            set { SetPrimStart(value); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Stop {
            get { return GetPrimStop(); }
            set { SetPrimStop(value); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.Compliance {
            get { return GetPrimCompliance(); }
            set { SetPrimCompliance(value); }
        }

        double ISmuPrimISweepIntrinsic.ComplianceLimit {
            get { return GetPrimComplianceLimit(); }
        }

        IQualifiedDouble ISmuPrimISweepIntrinsic.PowerCompliance {
            get { return GetPrimPowerCompliance(); }
            set { SetPrimPowerCompliance(value); }
        }
        #endregion
        #region from ISmuSyncISweepIntrinsic

        SmuIsRanging ISmuSyncISweepIntrinsic.Ranging {
            get { return GetSyncRanging(); }
            set { SetSyncRanging(value); }
        }

        SmuIsRangingSet ISmuSyncISweepIntrinsic.Rangings {
            get { return GetSyncRangings(); }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Offset {
            get { return GetSyncOffset(); }
            set { SetSyncOffset(value); }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Ratio {
            get { return GetSyncRatio(); }
            set { SetSyncRatio(value); }
        }

        /// <summary>
        /// Read-only on the sync side. SetSyncDomain runs first so the returned start reflects the
        /// current offset and ratio.
        /// </summary>
        IQualifiedDouble ISmuSyncISweepIntrinsic.Start {
            get {
                SetSyncDomain();
                return GetSyncStart();
            }
        }

        /// <summary>
        /// Same as Start: the domain is refreshed before the derived stop is read.
        /// </summary>
        IQualifiedDouble ISmuSyncISweepIntrinsic.Stop {
            get {
                SetSyncDomain();
                return GetSyncStop();
            }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.Compliance {
            get { return GetSyncCompliance(); }
            set { SetSyncCompliance(value); }
        }

        IQualifiedDouble ISmuSyncISweepIntrinsic.PowerCompliance {
            get { return GetSyncPowerCompliance(); }
            set { SetSyncPowerCompliance(value); }
        }
        #endregion

        #region MethodsFor commands translation

        /// <summary>
        /// Only linear scales are checked; a Decadal10Series skips the check. The sweep is rejected
        /// when the requested step count exceeds what AjustStepByResolution returns for the primary
        /// start/stop span.
        /// </summary>
        protected void AssertPrimKeepingResolution() {
            if (GetScale() is LinearSeries) {
                if (GetStep() > AjustStepByResolution(GetPrimStart(), GetPrimStop(), GetStep()))
                    throw new TooSmallStepWidthForPrimarySweepException();
            }
        }

        /// <summary>
        /// Same rule as the primary check, applied to the derived sync start and stop values.
        /// </summary>
        protected void AssertSyncKeepingResolution() {
            if (GetScale() is LinearSeries) {
                if (GetStep() > AjustStepByResolution(GetSyncStart(), GetSyncStop(), GetStep()))
                    throw new TooSmallStepWidthForSyncSweepException();
            }
        }

        /// <summary>
        /// Reading the offset changes state. SetSyncDomain first brings the source range up to date
        /// so its Resolution is current. The offset is then re-qualified at that resolution and
        /// stored back, and the domain is recomputed because the stored value may have moved.
        /// </summary>
        private IQualifiedDouble GetSyncOffset() {
            SetSyncDomain();
            var ret = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution);
            offset = ret.Value;
            SetSyncDomain();
            return ret;
        }

        /// <summary>
        /// A null value resets the offset to Default.Offset. The domain is set once with the raw
        /// offset so the source range, and hence its Resolution, fits it. The offset is then
        /// qualified at that resolution, and the domain is set again with the final value.
        /// </summary>
        private void SetSyncOffset(IQualifiedDouble value) {
            offset = ((value == null) ? Default.Offset : value.Value);
            SetSyncDomain();
            offset = CreateQualifiedDouble(offset, GetSyncSourceRange().Resolution).Value;
            SetSyncDomain();
        }

        /// <summary>
        /// No SetSyncDomain is needed before qualifying, since ratioResolution is fixed. The domain
        /// is refreshed afterward because the written-back ratio may differ.
        /// </summary>
        private IQualifiedDouble GetSyncRatio() {
            var ret = CreateQualifiedDouble(ratio, ratioResolution);
            ratio = ret.Value;
            SetSyncDomain();
            return ret;
        }

        /// <summary>
        /// A null value falls back to Default.Ratio (1). The ratio is qualified at ratioResolution
        /// before it is stored.
        /// </summary>
        private void SetSyncRatio(IQualifiedDouble value) {
            ratio = CreateQualifiedDouble((value == null) ? Default.Ratio : value.Value, ratioResolution).Value;
            SetSyncDomain();
        }
        #endregion

        #region " to implement "
        /// <summary>
        /// The hooks below hold the real sweep state; the public and interface members above only
        /// route to them.
        /// </summary>
        protected abstract SweepMode GetMode();
        protected abstract IDescriptor GetLocus();
        protected abstract void SetLocus(IDescriptor value);
        protected abstract Series GetScale();
        protected abstract void SetScale(Series value);
        protected abstract SeriesSet GetScales();
        protected abstract int GetStep();
        protected abstract void SetStep(int value);

        protected abstract SmuIsRanging GetPrimRanging();
        protected abstract void SetPrimRanging(SmuIsRanging value);
        protected abstract SmuIsRangingSet GetPrimRangings();
        protected abstract IQualifiedDouble GetPrimStart();
        protected abstract void SetPrimStart(IQualifiedDouble value);
        protected abstract IQualifiedDouble GetPrimStop();
        protected abstract void SetPrimStop(IQualifiedDouble value);
        protected abstract IQualifiedDouble GetPrimCompliance();
        protected abstract void SetPrimCompliance(IQualifiedDouble value);
        protected abstract double GetPrimComplianceLimit();
        protected abstract IQualifiedDouble GetPrimPowerCompliance();
        protected abstract void SetPrimPowerCompliance(IQualifiedDouble value);

        protected abstract SmuIsRanging GetSyncRanging();
        protected abstract void SetSyncRanging(SmuIsRanging value);
        protected abstract SmuIsRangingSet GetSyncRangings();
        /// <summary>
        /// Must recompute whatever the sync start, stop and source range depend on from the current
        /// offset and ratio. Every offset and ratio accessor here, and the sync Start/Stop getters,
        /// depend on it.
        /// </summary>
        protected abstract void SetSyncDomain();
        /// <summary>
        /// Its Resolution is the step that GetSyncOffset and SetSyncOffset qualify the offset to.
        /// </summary>
        protected abstract SmuIsRange GetSyncSourceRange();
        protected abstract IQualifiedDouble GetSyncStart();
        protected abstract IQualifiedDouble GetSyncStop();
        protected abstract IQualifiedDouble GetSyncCompliance();
        protected abstract void SetSyncCompliance(IQualifiedDouble value);
        protected abstract IQualifiedDouble GetSyncPowerCompliance();
        protected abstract void SetSyncPowerCompliance(IQualifiedDouble value);
        #endregion
    }
}
