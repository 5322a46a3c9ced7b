/*
 * Abstract base for a setup that drives one SMU through a list sweep. It holds little state
 * itself. The SMU descriptor is read and written through the abstract GetSmuDscr and SetSmuDscr,
 * and the Smu is resolved from that descriptor on every read. Sources, compliances, data
 * collection and command steps are abstract members that derived setups supply. CreateRange gives
 * the minimum and maximum of a source table's first entry.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class SmuListSweepSetup : Setup, ISmuListSweepSetup
    {
        #region factories
        /// <summary>
        /// 
        /// </summary>
        /// <param name="context"></param>
        public SmuListSweepSetup(ISetupContext context)
            : base(context)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        protected SmuListSweepSetup(SmuListSweepSetup x)
            : base(x)
        {
        }
        #endregion //factories

        #region properties
        /// <summary>
        /// 
        /// </summary>
        ISmuDescriptor ISmuListSweepSetup.SmuDscr
        {
            get
            {
                // The interface view and the public SmuDscr property both return the same
                // GetSmuDscr result.
                return this.GetSmuDscr();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor SmuDscr
        {
            get
            {
                return this.GetSmuDscr();
            }

            set
            {
                // Verify.NotNull is applied before the derived SetSmuDscr sees the value.
                this.SetSmuDscr(Verify.NotNull(value));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="NullReferenceException">this.SmuDscr is null</exception>
        public Smu Smu
        {
            get
            {
                // Not cached: each read calls SecureSmu with the current descriptor, so a new
                // SmuDscr takes effect at once.
                return this.SecureSmu(this.SmuDscr);
            }
        }        
        
        /// <summary>
        /// 
        /// </summary>
        public virtual bool PowerCompliant
        {
            get
            {
                // True unless SetupIntrinsic.IsPwrCmpOff reports the power compliance value as
                // off.
                return !SetupIntrinsic.IsPwrCmpOff(this.PowerCompliance.Value);
            }
        }
        #endregion //Properties

        #region methods
        /// <summary>
        /// Derived setups supply the mode flags, the datum name, limits, data selection and
        /// per-step command rows through these abstract members.
        /// </summary>
        public abstract bool PulseSourced { get; set; }
        public abstract bool PulseBiased { get; set; }
        public abstract string DatumName { get; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract QualifiedDoubleTable Sources { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDoubleRange SourcesRange { get; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble Compliance { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] Compliances { get; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble PowerCompliance { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] PowerCompliances { get; }
        public abstract int Count { get; }
        public abstract void Inspect();
        public abstract void CollectData(DatumDescriptorSet collection);
        /// <summary>
        /// sampleCountPerStep is handed on so the selected generator knows how many samples each
        /// step spans.
        /// </summary>
        public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection, int sampleCountPerStep);
        public abstract ICommand[][] Step(int outputIndex);
        public abstract ICommand[][] Step(int outputIndex, int outputOrder);

        /// <summary>
        /// 
        /// </summary>
        public virtual void ConfineSourceRange()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="symbol"></param>
        protected void ParseAsPowerCompliance(string symbol)
        {
            // Parsing goes through the PowerCompliance setter, so the derived type's handling
            // applies to parsed symbols too.
            this.PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
        }

        public static QualifiedDoubleRange CreateRange(QualifiedDoubleTable table)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;
            // Only table[0] is scanned: for {0.5, -1, 2} the range is -1 to 2. An empty entry
            // leaves min at positive infinity and max at negative infinity.
            foreach (double value in table[0])
            {
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
            return new QualifiedDoubleRange(new QualifiedDouble(min), new QualifiedDouble(max));
        }

        

        protected abstract SmuDescriptor GetSmuDscr();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="NullReferenceException">value is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">smu for value is not present or the same type as the other</exception>
        protected abstract void SetSmuDscr(SmuDescriptor value);
        #endregion //methods
    }
}
