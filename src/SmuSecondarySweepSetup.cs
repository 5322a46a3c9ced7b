/*
 * Base for linear, single-locus secondary sweeps defined by a start, a step width and a point
 * count, with clamping to 1 through 1001 provided by ClipCount. Subclasses supply the sweep
 * values, the SMU descriptor and the hold bias that FixUpBias writes to an associated bias setup,
 * where a positive power compliance can tighten that bias's compliance. StepCount converts between
 * the integer Count and a qualified number, and StepCounts offers a fixed list of typical counts.
 */
using System;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{

    public abstract class SmuSecondarySweepSetup : Setup, ISmuSecondarySweepSetup
    {

        // Annotation: constants 

        public class Default
        {

            public const int Count = 5;


            public Default ()
            {
            }
        }


        // Annotation: interface properties 

        public abstract bool Pulsed { get; set; }

        public abstract bool MultiChannelPulsed { get; set; }

        public abstract String DatumName { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble  Start { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[]  Starts { get; }

        public abstract IQualifiedDouble  Stop { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble  StepWidth { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[]  StepWidths { get; }

        public abstract int Count { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble    Compliance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[]  Compliances { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble    PowerCompliance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[]  PowerCompliances { get; }

        public abstract void Inspect ();

        public abstract void CollectData (DatumDescriptorSet collection);

        public abstract SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection, int sampleCountPerStep);

        public abstract void Step (int index);


        // Annotation: properties 

        public const int MaxCount = 1001;

        /// <summary>
        /// Shared, fixed choices offered through StepCounts; the same array is returned on every
        /// read.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalStepCounts = {new IntegralQualifiedDouble (2),
                                                                        new IntegralQualifiedDouble (3),
                                                                        new IntegralQualifiedDouble (4),
                                                                        new IntegralQualifiedDouble (5),
                                                                        new IntegralQualifiedDouble (10),
                                                                        new IntegralQualifiedDouble (20),
                                                                        new IntegralQualifiedDouble (50)};

        public bool Enabled {
                get {return enabled;}
                set {enabled = value;}
        }

        ISmuDescriptor ISmuSecondarySweepSetup.SmuDscr {
                get {return GetSmuDscr ();}
        }
        public SmuDescriptor SmuDscr {
                get {return GetSmuDscr ();}
                set
                    {
                SetSmuDscr (Verify.NotNull (value));
            }
        }

        public IDescriptor Locus {
                get {return SweepMode.SingleLocus;}
        }

        public IDescriptor Scale {
                get {return SweepMode.LinearScale;}
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual IQualifiedDouble StepCount {
                get {
                return new IntegralQualifiedDouble (Count);
            }
                set {
                // A null value gives 1; other values are rounded with Math.Round's default
                // round-half-to-even rule, so 4.6 gives 5 and 2.5 gives 2, before Count's own
                // setter takes over.
                Count = value == null ? 1 : (int)Math.Round (value.Value);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble[] StepCounts {
                get {return typicalStepCounts;}
        }


        // Annotation: methods

        public virtual void ConfineSourceRange ()
        {
        }

        protected void ParseAsPowerCompliance (String symbol)
        {
            PowerCompliance = SetupIntrinsic.ParseAsPwrCmp (symbol);
        }

        protected void Associate (SmuBiasSetup bias)
        {
            // Keeps one bias setup for FixUpBias to update; passing null removes the link.
            this.bias = bias;
        }

        protected void FixUpBias ()
        {
            if (bias == null) {
                return;
            }

            // The bias source always follows the subclass's hold bias.
            bias.Source = GetHoldBias ();

            // With a positive power compliance the bias compliance becomes the smaller of power
            // over source and the existing limit: 0.02 at a source of 2 gives 0.01, which replaces
            // an existing 0.1; a zero source makes the quotient infinite, so the existing value is
            // kept.
            if (PowerCompliance.Value > 0.0) {
                bias.Compliance = new FullScaleQualifiedDouble (
                        Math.Min (Math.Abs (PowerCompliance.Value / bias.Source.Value),
                                  Math.Abs (bias.Compliance.Value)));
            }
        }

        protected static int ClipCount (int value)
        {
            // Clamps to 1..MaxCount: 0 gives 1 and 2000 gives 1001.
            return Math.Max (1, Math.Min (MaxCount, value));
        }

        protected static double CalcStop (double start, double step, int count)
        {
            // Last point of a linear sweep: start 0, step 0.5 and count 5 give 2.0; count 1 gives
            // the start itself.
            return start + step * (count - 1);
        }


        protected SmuSecondarySweepSetup (ISetupContext context)
                : base (context)
        {
            enabled = false;
            bias = null;
        }
        protected SmuSecondarySweepSetup (SmuSecondarySweepSetup x)
                : base (x)
        {
            enabled = x.enabled;
            // The copy does not inherit the bias link; it has to be associated again.
            bias = null;
        }

        protected bool enabled;	

        private SmuBiasSetup bias;

        protected abstract SmuDescriptor GetSmuDscr ();

        protected abstract void SetSmuDscr (SmuDescriptor value);

        /// <summary>
        /// Value that FixUpBias writes as the bias source.
        /// </summary>
        protected abstract IQualifiedDouble GetHoldBias ();
    }

}
