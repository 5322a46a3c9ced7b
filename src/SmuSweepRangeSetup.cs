/*
 * Abstract base for SMU sweep setups that declares the per-SMU values (start, stop, compliance,
 * power compliance, each also offered as an array), inspection, data collection and datum
 * selection, and the primary and subordinate command setup that derived classes implement.
 * Descriptor access goes through a protected abstract get/set pair, with the public setter
 * rejecting null first. PowerCompliant and ParseAsPowerCompliance work only through the abstract
 * PowerCompliance property, so a derived class decides how that value is stored.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public abstract class SmuSweepRangeSetup : Setup, ISmuSweepRangeSetup
    {
        #region ctors

        public SmuSweepRangeSetup(ISetupContext context)
            : base(context)
        {
        }

        protected SmuSweepRangeSetup(SmuSweepRangeSetup x)
            : base(x)
        {
        }

        #endregion

        #region interfaces

        /// <summary>
        /// The explicit interface member returns the same descriptor as the public property.
        /// </summary>
        ISmuDescriptor ISmuSweepRangeSetup.SmuDscr { get { return GetSmuDscr(); } }
        public SmuDescriptor SmuDscr
        {
            get { return GetSmuDscr(); }
            // Verify.NotNull runs before the derived setter, so a null descriptor never reaches
            // it.
            set { SetSmuDscr(Verify.NotNull(value)); }
        }

        #endregion

        #region interface

        public abstract bool MultiChannelPulsed { get; set; }

        #region selection and data storage

        public abstract string DatumName { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble Start { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] Starts { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble Stop { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] Stops { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble Compliance { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] Compliances { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble PowerCompliance { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] PowerCompliances { get; }

        public abstract void Inspect(SweepMode mode);

        public abstract void CollectData(Agilent.B1500.DataModels.DatumDescriptorSet collection);

        /// <summary>
        /// Receives both the sweep mode and the step count along with the selection.
        /// </summary>
        public abstract SmuSourceDataGenerator SelectDatum(Agilent.B1500.DataModels.DatumDescriptorSet selection, SweepMode mode, int step);

        #endregion

        #region commands

        public abstract void PrimarySetUp(SweepMode mode, int step);
        public abstract void SubordinatelySetUp(SweepMode mode, int outputNumber);

        #endregion

        #endregion

        #region delegated methods

        protected abstract SmuDescriptor GetSmuDscr();
        protected abstract void SetSmuDscr(SmuDescriptor value);

        /// <summary>
        /// True unless SetupIntrinsic reports the current power compliance value as off.
        /// </summary>
        public virtual bool PowerCompliant { get { return !SetupIntrinsic.IsPwrCmpOff(PowerCompliance.Value); } }

        /// <summary>
        /// Does nothing by default; derived classes may override it.
        /// </summary>
        public virtual void ConfineSourceRange()
        { }

        #endregion

        #region methods

        /// <summary>
        /// The parsed value goes through the abstract PowerCompliance setter, so the derived
        /// class's setter rules apply.
        /// </summary>
        protected void ParseAsPowerCompliance(string symbol) { PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol); }

        #endregion
    }
}
