/*
 * Abstract base for an SMU sweep range intrinsic. It holds the SMU it drives and exposes start,
 * stop, compliance and power compliance as qualified values, whose storage subclasses provide
 * through protected get/set pairs. Each of these has a plain double twin ending in IO for XML
 * serialization, while the qualified forms and Smu are marked to be skipped by it. Subclasses also
 * check the range for a sweep mode and turn it into arrays of command arrays, either for a mode
 * and step or for an output number.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives

    using DataModels;

    using Intrinsics;

    #endregion

    public abstract class SmuSweepRangeIntrinsic : SetupIntrinsic
    {
        private Smu smu;

        protected SmuSweepRangeIntrinsic(Smu smu)
        {
            // An SMU is needed from the start because Traits reads through it.
            Throw.ForNull(smu);

            this.smu = smu;
        }

        protected SmuSweepRangeIntrinsic(SmuSweepRangeIntrinsic x)
            : base(x)
        {
            // The copy points at the same SMU as the source.
            this.smu = x.smu;
        }

        public abstract SmuSweepRangeIntrinsic Inspect(SweepMode mode);

        public abstract ICommand[][] ToCommands(SweepMode mode, int step);
        public abstract ICommand[][] ToCommands(int outputNumber);

        [System.Xml.Serialization.XmlIgnore]
        public Smu Smu
        {
            get
            {
                return this.smu;
            }
            set
            {
                this.smu = Verify.NotNull(value);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply other traits. By default it reads the SMU's traits and
        /// so needs Smu set.
        /// </summary>
        public virtual SmuTraits Traits
        {
            get
            {
                return this.Smu.Traits;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Start
        {
            get
            { return this.GetStart(); }
            set
            { this.SetStart(value); }
        }
        protected abstract IQualifiedDouble GetStart();
        protected abstract void SetStart(IQualifiedDouble value);
        /// <summary>The start as a number, the form XmlSerializer keeps.</summary>
        public double StartIO { get { return this.GetStart().Value; } set { this.SetStart(new QualifiedDouble(value)); } }


        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Stop
        {
            get
            { return this.GetStop(); }
            set
            { this.SetStop(value); }
        }
        protected abstract IQualifiedDouble GetStop();
        protected abstract void SetStop(IQualifiedDouble value);
        /// <summary>The stop as a number, the form XmlSerializer keeps.</summary>
        public double StopIO { get { return this.GetStop().Value; } set { this.SetStop(new QualifiedDouble(value)); } }

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Compliance
        {
            get
            { return this.GetCompliance(); }
            set
            { this.SetCompliance(value); }
        }
        protected abstract IQualifiedDouble GetCompliance();
        protected abstract void SetCompliance(IQualifiedDouble value);
        /// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
        public double ComplianceIO { get { return this.GetCompliance().Value; } set { this.SetCompliance(new QualifiedDouble(value)); } }

        /// <summary>
        /// Get-only, so XmlSerializer does not write it; the limit comes wholly from the subclass.
        /// </summary>
        public double ComplianceLimit
        {
            get
            { return this.GetComplianceLimit(); }
        }
        protected abstract double GetComplianceLimit();

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble PowerCompliance
        {
            get
            { return this.GetPowerCompliance(); }
            set
            { this.SetPowerCompliance(value); }
        }
        protected abstract IQualifiedDouble GetPowerCompliance();
        protected abstract void SetPowerCompliance(IQualifiedDouble value);
        /// <summary>The power compliance as a number, the form XmlSerializer keeps.</summary>
        public double PowerComplianceIO { get { return this.GetPowerCompliance().Value; } set { this.SetPowerCompliance(new QualifiedDouble(value)); } }
    }
}
