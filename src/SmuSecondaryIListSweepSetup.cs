/*
 * Configures one SMU as a secondary current-list sweep: it keeps a list of current values, a
 * voltage compliance and a power compliance. Each step is turned into instrument commands through
 * a bias intrinsic, which is either a step kind or a pulse-channel kind. Setting Sources checks
 * the list length, then tries each value on a copy of the intrinsic before storing the list. SetUp
 * runs every list value through the intrinsic's Inspect, then copies the first value and the
 * compliance into any associated bias setup. During measurement, Step picks the value for the step
 * index, refreshes the compliance on the intrinsic and enqueues the resulting commands per plane
 * on the context's Cuios.
 */
using System;

using Agilent.B1500.DataModels;

using Agilent.B1500.Instrumentation;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{

    public class SmuSecondaryIListSweepSetup : SmuSecondaryListSweepSetup, ISmuSecondaryIListSweepSetup
    {

        // Annotation: constants 

        public class Default
        {

            public const double Compliance = 2.0;
            public const double PowerCompliance = 0.0;


            public static readonly double[] Sources;


            public Default ()
            {
            }
            static Default ()
            {
                // The default list holds a single 0.0 entry, so a new setup has Count 1;
                // constructors and SetSources copy this array rather than store it, so instances
                // do not write into the shared one.
                Sources = new double[] {0.0};
            }
        }


        // Annotation: constructors 

        public SmuSecondaryIListSweepSetup ()
                : this (new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        public SmuSecondaryIListSweepSetup (ISetupContext context, SmuDescriptor smuDscr)
                : base (context)
        {
            this.smuDscr = Verify.NotNull (smuDscr);
            sources = new double[Default.Sources.Length];
            Default.Sources.CopyTo (sources, 0);
            compliance = Default.Compliance;
            powerCompliance = Default.PowerCompliance;
            // A new setup starts unpulsed with a step-bias intrinsic; the Pulsed setter later
            // swaps it for a pulse-channel one.
            intrinsic = new SmuIStepBiasIntrinsic ();
            intrinsic.Smu = SecureSmu (this.smuDscr);
            bias = null;
        }

        protected SmuSecondaryIListSweepSetup (SmuSecondaryIListSweepSetup x)
                : base (x)
        {
            smuDscr = x.smuDscr.Clone ();
            sources = new double[x.sources.Length];
            x.sources.CopyTo (sources, 0);
            compliance = x.compliance;
            powerCompliance = x.powerCompliance;
            intrinsic = (SmuIBiasIntrinsic)x.intrinsic.Clone ();
            // The copy gets its own descriptor clone, list copy and intrinsic clone, but not the
            // bias link, which has to be associated again on the copy.
            bias = null;
        }


        private SmuDescriptor smuDscr;

        /// <summary>
        /// Current values applied one per step; Count is its length and Step wraps the index over
        /// it.
        /// </summary>
        private double[] sources;

        /// <summary>
        /// Voltage compliance number kept apart from the intrinsic's qualifier; GetCompliance
        /// rebuilds a qualified value from it on each read.
        /// </summary>
        private double compliance;

        private double powerCompliance;

        /// <summary>
        /// Either a step-bias or a pulse-channel-bias intrinsic; it checks values, picks ranges and
        /// produces the commands for each step.
        /// </summary>
        private SmuIBiasIntrinsic intrinsic;

        /// <summary>
        /// Optional bias setup that FixUpBias feeds with the first list value and the compliance
        /// during SetUp; null means there is none.
        /// </summary>
        private SmuIBiasSetup bias;

        // Annotation: properties 

        public override bool Pulsed {
                get {return IsPulsed ();}
                // Switching builds a new intrinsic from the current one, and does nothing if the
                // intrinsic already has the requested kind.
                set {                    SetPulsed (value);                 }
        }

        public override String DatumName {
                get {return      ((SpaSmuDescriptor)SmuDscr).IName;        }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override QualifiedDoubleTable Sources {
                // Reads return a new table over a copy of the list, qualified by the current
                // source range or by auto ranging.
                get {                    return GetSources ();                 }
                set {                    SetSources (value);                 }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble      Compliance {
                get {                    return GetCompliance ();                 }
                set {                    SetCompliance (value);                 }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[]    Compliances {
                get {                    return intrinsic.Traits.GetTypicalVCompliances ();                 }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble      PowerCompliance {
                get {                    return GetPowerCompliance ();                 }
                set {                    SetPowerCompliance (value);                 }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IQualifiedDouble[]    PowerCompliances {
                get {                    return intrinsic.Traits.GetTypicalPowerCompliances ();                 }
        }

        public override int Count {
                get {return         sources.Length;}
        }

        public double ComplianceLimit {
                get {                    return intrinsic.ComplianceLimit;                 }
        }

        /// <summary>The list as numbers, the form XmlSerializer keeps.</summary>
        public double[] SourcesIO {
                // Returns the stored array itself; the setter goes through Sources, so it gets the
                // same length and value checks.
                get {return sources;}
                set {Sources = new QualifiedDoubleTable (value, new QualifiedDouble (0.0));}
        }

        /// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
        public double ComplianceIO {
                get {return compliance;}
                // Routes through Compliance, which assigns the intrinsic before storing the
                // number.
                set {Compliance = new QualifiedDouble (value);}
        }


        // Annotation: methods


        public override Object Clone ()
        {
            return new SmuSecondaryIListSweepSetup (this);
        }

        public override void Inspect ()
        {
            InspectIntrinsic ();
        }

        public override void CollectData (DatumDescriptorSet collection)
        {
            Throw.ForNull (collection);

            // Adds the current-source datum under DatumName and the voltage-compliance datum under
            // the descriptor's VName; a name already present throws, and the first datum may
            // already be added when the second fails.
            var isDatum = CreateISrcDatum ();
            
            if (collection.IndexOf (isDatum) >= 0) {
                throw new DuplicateDataNameException (isDatum.Name);
            }

            collection.Add (isDatum);

            var vcmpDatum = CreateVCmpDatum ();

            if (collection.IndexOf (vcmpDatum) >= 0) {
                throw new DuplicateDataNameException (vcmpDatum.Name);
            }

            collection.Add (vcmpDatum);
        }

        public override SmuSourceDataGenerator SelectDatum (DatumDescriptorSet selection, int sampleCountPerStep)
        {
            Throw.ForNull (selection);

            // Only the datum named DatumName selects this setup; when the selection lacks it the
            // result is null, so callers must handle having no generator.
            int index = selection.IndexOf (new DatumDescriptor (DatumName));

            if (index >= 0) {
                return CreateDataGenerator (selection[index], sampleCountPerStep);
            }

            return null;
        }

        public override void Preset (ISetupContext context)
        {
            base.Preset (context);
            // After the base preset, re-secures the SMU for the intrinsic from the current
            // descriptor.
            Preset ();
        }

        public bool Associate (SmuIPulseChannelSetup setup)
        {
            Throw.ForNull (setup);

            var ipulseIntrinsic = intrinsic as ISmuIPulseIntrinsic;

            // Linking needs an intrinsic that implements ISmuIPulseIntrinsic and the same SMU
            // descriptor on both sides; otherwise it returns false and nothing changes.
            if (ipulseIntrinsic == null || !setup.SmuDscr.Equals(smuDscr)) {
                return false;
            }

            setup.Associate (ipulseIntrinsic);
            return true;
        }

        public void Associate (SmuIBiasSetup bias)
        {
            this.bias = bias;
        }

        public override void SetUp ()
        {
            // Inspection runs before FixUpBias and leaves the intrinsic set to the last list
            // value.
            InspectIntrinsic ();
            FixUpBias ();
        }

        public override void Step (int index)
        {
            var source = ((IQualifiedDouble)intrinsic.Source.Clone ());
            // The index wraps over the list: with three values, index 4 applies sources[1].
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;
            // The compliance is put back onto the intrinsic after each source change.
            AdjustIntrinsicCompliance ();

            // With a NullSmuQualifier descriptor the intrinsic is updated but no commands are
            // queued.
            if (smuDscr.Qualifier is NullSmuQualifier) {
                return;
            }

            ICommand[][] commands = intrinsic.ToCommands();

            // Commands come grouped per plane, each plane going to the Cuios queue of the same
            // index; a null plane is skipped.
            for (int plane = 0; plane < commands.Length; plane++) {
                if (commands[plane] != null) {
                    for (int i = 0; i < commands[plane].Length; i++) {
                        Context.Cuios[plane].Enqueue (commands[plane][i]);
                    }
                }
            }
        }

        public override int Step (int index, int outputOrder)
        {
            var source = ((IQualifiedDouble)intrinsic.Source.Clone ());
            source.Value = sources[index % sources.Length];
            intrinsic.Source = source;
            AdjustIntrinsicCompliance ();

            ICommand[][] commands;

            // Only the pulse-channel intrinsic consumes an output order: with outputOrder 3 it
            // builds commands for order 3 and returns 4, while the step intrinsic returns 3
            // unchanged.
            var pulseBias = intrinsic as SmuIPulseChannelBiasIntrinsic;

            if (pulseBias != null) {
                commands = pulseBias.ToCommands (outputOrder);
                ++outputOrder;
            } else {
                commands = intrinsic.ToCommands ();
            }

            // The order still advances for a NullSmuQualifier descriptor even though nothing is
            // queued.
            if (!(smuDscr.Qualifier is NullSmuQualifier)) {
                for (int plane = 0; plane < commands.Length; plane++) {
                    if (commands[plane] != null) {
                        for (int i = 0; i < commands[plane].Length; i++) {
                            Context.Cuios[plane].Enqueue (commands[plane][i]);
                        }
                    }
                }
            }

            return outputOrder;
        }

        private void Preset ()
        {
            intrinsic.Smu = SecureSmu (smuDscr);
        }

        private void MaximizeIntrinsicSource ()
        {
            try {
                var source = ((IQualifiedDouble)intrinsic.Source.Clone ());
                // Puts the largest magnitude of the list on the intrinsic; if the intrinsic raises
                // SetupException, the previous source stays.
                source.Value = GetPeak (sources);
                intrinsic.Source = source;
            } catch (SetupException) {
                // NOTE: Ignore an invalid value and keeps the current one.
            }
        }

        private bool IsPulsed ()
        {
            return intrinsic is SmuIPulseChannelBiasIntrinsic;
        }

        private void SetPulsed (bool pulsed)
        {
            if (pulsed) {
                if (!(intrinsic is SmuIPulseChannelBiasIntrinsic)) {
                    intrinsic = new SmuIPulseChannelBiasIntrinsic (intrinsic);
                }
            } else {
                if (intrinsic is SmuIPulseChannelBiasIntrinsic) {
                    intrinsic = new SmuIStepBiasIntrinsic (intrinsic);
                }
            }
        }

        protected override SmuDescriptor GetSmuDscr ()
        {
            return smuDscr;
        }

        protected override void SetSmuDscr (SmuDescriptor value)
        {
            // Stores the new descriptor and rebinds the intrinsic's SMU to it in one step.
            intrinsic.Smu = SecureSmu (smuDscr = value);
        }

        private QualifiedDoubleTable GetSources ()
        {
            return new QualifiedDoubleTable (Clone (sources), GetSourceQualifier ());
        }

        private void SetSources (QualifiedDoubleTable value)
        {
            // A null table restores the default single 0.0 entry; otherwise Depth must lie in
            // 1..MaxCount (Depth 0 throws with bounds 1 and 1001) and only value[0] is used.
            double[] source = Default.Sources;

            if (value != null) {
                if (value.Depth < 1 || MaxCount < value.Depth) {
                    throw new IvListSweepSecondaryListLengthOutOfRangeException (value.Depth, 1, MaxCount);
                }

                source = value[0];
            }

            // Values are checked before the field changes, so a value that throws leaves the old
            // list in place.
            sources = VerifySource (Clone (source));
            MaximizeIntrinsicSource ();
        }

        private IQualifiedDouble GetStart ()
        {
            IQualifiedDouble source = intrinsic.Source;
            source.Value = sources[0];
            return source;
        }

        private IQualifiedDouble GetCompliance ()
        {
            // Keeps the intrinsic's qualifier but substitutes the stored compliance value.
            var compliance = (IQualifiedDouble) intrinsic.Compliance.Clone();
            compliance.Value = this.compliance;
            return compliance;
        }

        private void SetCompliance (IQualifiedDouble value)
        {
            this.compliance = (intrinsic.Compliance = value).Value;
        }

        private IQualifiedDouble GetPowerCompliance ()
        {
            return SetupIntrinsic.CreatePwrCmp (intrinsic.Smu, powerCompliance);
        }

        private void SetPowerCompliance (IQualifiedDouble value)
        {
            powerCompliance = 0.0;
        }

        private IQualifiedDouble GetSourceQualifier ()
        {
            // With auto ranging the qualifier comes from the traits; otherwise it carries the
            // resolution of the range chosen for the list peak.
            if (intrinsic.Ranging is SmuIsAutoRanging) {
                return intrinsic.Traits.CreateAutoRangingIsValue (0);
            }
            return CreateQualifiedDouble (0, GetSourceRange().Resolution);
        }

        private SmuIsRange GetSourceRange ()
        {
            try {
                // The range must cover the largest magnitude in the list and, when pulsed, the
                // pulse base too: list {-0.002, 0.001} with base 0.003 gives a peak of 0.003.
                var sourcePeak = GetPeak (sources);
                var pulseBias = intrinsic as SmuIPulseChannelBiasIntrinsic;

                if (pulseBias != null) {
                    sourcePeak = Math.Max (sourcePeak, Math.Abs (pulseBias.PulseBase.Value));
                }

                return intrinsic.Traits.GetIsRange (intrinsic.Ranging, sourcePeak);
            } catch {
                /* Intentionally the position is here: The checking should be done by intrinsic class later. */
                return intrinsic.Traits.GetIsRange (SmuIsRanging.IsAuto, intrinsic.Traits.GetMaxIsFor (0));
            }
        }

        private double[] VerifySource (double[] source)
        {
            // Each value is assigned to a clone of the intrinsic, so an exception from its Source
            // setter surfaces before the real intrinsic or list is touched; the input array is
            // returned as is.
            var test = (SmuIBiasIntrinsic)intrinsic.Clone ();
            var qApplyingSource = GetSourceQualifier ();

            for (int i = 0; i < source.Length; i++) {
                qApplyingSource.Value = source[i];
                test.Source = qApplyingSource;
            }

            return source;
        }

        private DatumDescriptor CreateISrcDatum ()
        {
            // The current datum's range spans the smallest to the largest list value via
            // CreateRange.
            return new DatumDescriptor (DatumName, null, PhysicalUnit.Current, CreateRange (sources));
        }

        private DatumDescriptor CreateVCmpDatum ()
        {
            var range = new QualifiedDoubleRange ();
            // The compliance datum is symmetric about zero: a compliance of -2.0 gives the range
            // -2.0 to 2.0.
            var absCompl = Math.Abs(compliance);
            range.MinValue.Value = -1 * absCompl;
            range.MaxValue.Value = absCompl;

            return new DatumDescriptor (((SpaSmuDescriptor)SmuDscr).VName, null, PhysicalUnit.Voltage, range);
        }

        private SmuSourceDataGenerator CreateDataGenerator (DatumDescriptor datum, int sampleCountPerStep)
        {
            return new SmuIListStepDataGenerator (datum, intrinsic.Smu.Traits, intrinsic.Ranging, sources, sampleCountPerStep);
        }

        private void InspectIntrinsic ()
        {
            var qApplyingSource = GetSourceQualifier ();

            // Each list value is applied in turn together with the compliance and inspected, so
            // every value gets the intrinsic's checks.
            for (int i = 0; i < sources.Length; i++) {
                qApplyingSource.Value = sources[i];
                intrinsic.Source = qApplyingSource;
                AdjustIntrinsicCompliance ();
                intrinsic.Inspect ();
            }

            // The port is flagged high voltage when the compliance magnitude exceeds HIGH_VOLTAGE.
            UpdateHighVoltagePort (new ChannelUnitPort ((ChannelUnit)intrinsic.Smu),
                                   Math.Abs (GetCompliance().Value) > HIGH_VOLTAGE);
        }

        private void AdjustIntrinsicCompliance ()
        {
            intrinsic.Compliance = GetCompliance ();
        }

        private void FixUpBias ()
        {
            if (bias == null) {
                return;
            }

            // The bias receives the first list value through GetStart and the same compliance as
            // this setup.
            bias.Source = GetStart ();
            bias.Compliance = GetCompliance ();
        }
    }

}
