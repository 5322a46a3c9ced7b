/*
 * Base for secondary list sweeps on one SMU: it fixes the allowed list length at 1 to 1001, keeps
 * the enabled flag, and reads and writes the SMU descriptor through abstract accessors that
 * subclasses implement. Static helpers compute the span, peak magnitude and independent copies of
 * a value list, and build qualified numbers that subclasses use for source checks and datum
 * ranges.
 */
using System;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{

    public abstract class SmuSecondaryListSweepSetup : Setup, ISmuSecondaryListSweepSetup
    {

        // Annotation: interface properties 

        public abstract bool Pulsed { get; set; }

        public abstract String DatumName { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract QualifiedDoubleTable Sources { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble Compliance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] Compliances { get; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble PowerCompliance { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public abstract IQualifiedDouble[] PowerCompliances { get; }

        public abstract int Count { get; }

        public abstract void Inspect ();

        public abstract void CollectData (DatumDescriptorSet collection);

        public abstract SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection, int sampleCountPerStep);

        public abstract void Step (int index);

        public abstract int Step (int index, int outputOrder);


        // Annotation: properties 

        public const int MinCount = 1;

        /// <summary>
        /// Upper bound on list length; the current-list subclass throws when a table's Depth falls
        /// outside MinCount..MaxCount.
        /// </summary>
        public const int MaxCount = 1001;


        public bool Enabled {
                get {return enabled;}
                set {enabled = value;}
        }

        ISmuDescriptor ISmuSecondaryListSweepSetup.SmuDscr {
                get {return GetSmuDscr ();}
        }
        public SmuDescriptor SmuDscr {
                get {return GetSmuDscr ();}
                set
                    {
                SetSmuDscr (Verify.NotNull (value));
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDoubleRange SourcesRange {
                get {
            // Reports the allowed list length as a range from MinCount to MaxCount, each bound a
            // valid qualified number with resolution 1.0.
            return new QualifiedDoubleRange (new QualifiedDouble (MinCount, int.MaxValue, 1.0, new ValidValidityQualifier ()),
                                             new QualifiedDouble (MaxCount, int.MaxValue, 1.0, new ValidValidityQualifier ()));
            }
        }


        // Annotation: methods

        public virtual void ConfineSourceRange ()
        {
        }


        protected void ParseAsPowerCompliance (String symbol)
        {
            PowerCompliance = SetupIntrinsic.ParseAsPwrCmp (symbol);
        }

        public static QualifiedDoubleRange CreateRange (double[] sources)
        {
            // Starts from the opposite infinities, so an empty list yields +∞ to −∞; {3, -1, 2}
            // gives -1 to 3.
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            for (int i = 0; i < sources.Length; i++) {
                double item = sources[i];

                min = Math.Min (min, item);
                max = Math.Max (max, item);
            }

            return new QualifiedDoubleRange (new QualifiedDouble (min),
                                             new QualifiedDouble (max));
        }

        protected static double GetPeak (double[] source)
        {
            // Needs at least one element and returns the largest absolute value, e.g. {-5, 2}
            // gives 5.
            double peak = Math.Abs (source[0]);

            for (int i = 0; i < source.Length; i++) {
                if (peak < Math.Abs (source[i])) {
                    peak = Math.Abs (source[i]);
                }
            }

            return peak;
        }

        protected static IQualifiedDouble CreateQualifiedDouble (double value, double resolution)
        {
            // Wraps the value with the given resolution and a valid validity qualifier.
            return new QualifiedDouble (value, int.MaxValue, resolution, new ValidValidityQualifier ());
        }

        /// <summary>
        /// Returns a new array with the same values, so the caller and the stored list do not share
        /// storage.
        /// </summary>
        protected static double[] Clone (double[] source)
        {
            var copy = new double[source.Length];
            source.CopyTo (copy, 0);
            return copy;
        }


        protected SmuSecondaryListSweepSetup (ISetupContext context)
                : base (context)
        {
            // New setups start disabled; the copy constructor carries over the source's flag.
            enabled = false;
        }
        protected SmuSecondaryListSweepSetup (SmuSecondaryListSweepSetup x)
                : base (x)
        {
            enabled = x.enabled;
        }

        protected bool enabled;

        protected abstract SmuDescriptor GetSmuDscr ();

        protected abstract void SetSmuDscr (SmuDescriptor value);
    }

}
