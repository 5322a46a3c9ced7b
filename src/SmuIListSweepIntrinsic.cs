/*
 * Abstract base for the settings of a current list sweep on one SMU: the source list, its ranging,
 * compliance and power compliance. Each public property forwards to a protected abstract getter or
 * setter, so derived types decide how values are stored and checked, while this class keeps only
 * the Smu. The qualified properties are XmlIgnore; SourcesIO and ComplianceIO carry the same
 * values as plain numbers for XmlSerializer and feed the same setters on read. Static helpers give
 * derived types wrapped indexing, peak magnitude and array copies, and Default holds starting
 * values.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class SmuIListSweepIntrinsic : SetupIntrinsic
        , ISmuIListSweepIntrinsic
    {
        #region members
        /// <summary>
        /// 
        /// </summary>
        public const int MinCount = 1;

        /// <summary>
        /// 
        /// </summary>
        public const int MaxCount = 1001;

        /// <summary>
        /// Set through Throw.ForNull in the first constructor and Verify.NotNull in the setter; the
        /// copy constructor takes it from x.
        /// </summary>
        Smu smu;
        #endregion //members

        #region factories
        /// <summary>
        /// 
        /// </summary>
        /// <param name="smu"></param>
        protected SmuIListSweepIntrinsic(Smu smu)
        {
            // The first constructor needs a Smu up front, so Traits can be read from a new object
            // before any setter runs.
            Throw.ForNull(smu);
            this.smu = smu;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        protected SmuIListSweepIntrinsic(SmuIListSweepIntrinsic x)
            : base(x)
        {
            // The copy is given x's smu as it is; all other state is left to the derived copy
            // constructors.
            this.smu = x.smu;
        }
        #endregion //factories

        #region properties
        /// <summary>
        /// 
        /// </summary>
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
        /// 
        /// </summary>
        public virtual SmuTraits Traits
        {
            get
            {
                // Virtual, so a derived type can supply other traits. By default they are read
                // from Smu on every call, so replacing Smu changes them at once.
                return this.Smu.Traits;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="NullReferenceException">value is null</exception>
        [System.Xml.Serialization.XmlIgnore]
        public SmuIsRanging Ranging
        {
            get
            {
                // Ranging, Sources, Compliance and PowerCompliance are thin wrappers; any
                // validation lies in the derived Get and Set methods.
                return this.GetRanging();
            }

            set
            {
                this.SetRanging(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public SmuIsRangingSet Rangings
        {
            get
            {
                return this.GetRangings();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="NullReferenceException">value is null</exception>
        [System.Xml.Serialization.XmlIgnore]
        public QualifiedDoubleTable Sources
        {
            get
            {
                // The table form is what derived types store; SourcesIO reaches the same
                // SetSources with a table built from its raw doubles.
                return this.GetSources();
            }

            set
            {
                this.SetSources(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public IQualifiedDoubleRange SourcesRange
        {
            get
            {
                // The bounds are 1 and 1001, the same numbers as MinCount and MaxCount but written
                // as literals, so editing those constants leaves this range unchanged. A new range
                // object is built on every read.
                return new QualifiedDoubleRange(
                    new QualifiedDouble(1, int.MaxValue, 1.0, new ValidValidityQualifier()),
                    new QualifiedDouble(1001, int.MaxValue, 1.0, new ValidValidityQualifier()));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="NullReferenceException">value is null</exception>
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Compliance
        {
            get
            {
                return this.GetCompliance();
            }

            set
            {
                // ComplianceIO ends here too, wrapping its double in a QualifiedDouble, so
                // deserialized compliances pass through the same derived setter.
                this.SetCompliance(value);
            }
        }

        /// <summary>The list as numbers, the form XmlSerializer keeps.</summary>
        public double[] SourcesIO { get { return this.GetSourcesValue(); } set { this.SetSources(new QualifiedDoubleTable(value, new QualifiedDouble(0.0))); } }

        /// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
        public double ComplianceIO { get { return this.GetComplianceValue(); } set { this.SetCompliance(new QualifiedDouble(value)); } }

        /// <summary>
        /// 
        /// </summary>
        public double ComplianceLimit
        {
            get
            {
                return this.GetComplianceLimit();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="NullReferenceException">value is null</exception>
        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble PowerCompliance
        {
            get
            {
                return this.GetPowerCompliance();
            }

            set
            {
                this.SetPowerCompliance(value);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public int Count
        {
            get
            {
                return this.GetCount();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public SmuIsRanging RangingValue
        {
            get
            {
                // The Value properties give plain values, as against the qualified objects
                // returned by Ranging, Sources, Compliance and PowerCompliance.
                return this.GetRangingValue();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public double[] SourcesValue
        {
            get
            {
                return this.GetSourcesValue();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public double ComplianceValue
        {
            get
            {
                return this.GetComplianceValue();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public double PowerComplianceValue
        {
            get
            {
                return this.GetPowerComplianceValue();
            }
        }
        #endregion //properties

        #region methods
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public abstract SmuIBiasIntrinsic CreateLeadBias();

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="ArgumentNullException">field element is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">contents of field is invalid</exception>
        public abstract SmuIListSweepIntrinsic Inspect();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public abstract ICommand[][] ToCommands();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputIndex"></param>
        /// <returns></returns>
        public abstract ICommand[][] ToCommands(int outputIndex);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputIndex"></param>
        /// <param name="outputOrder"></param>
        /// <returns></returns>
        public abstract ICommand[][] ToCommands(int outputIndex, int outputOrder);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract SmuIsRanging GetRanging();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="NullReferenceException">value is null</exception>
        protected abstract void SetRanging(SmuIsRanging value);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract SmuIsRangingSet GetRangings();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract QualifiedDoubleTable GetSources();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="NullReferenceException">value is null</exception>
        protected abstract void SetSources(QualifiedDoubleTable value);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract IQualifiedDouble GetCompliance();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="NullReferenceException">value is null</exception>
        protected abstract void SetCompliance(IQualifiedDouble value);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract double GetComplianceLimit();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract IQualifiedDouble GetPowerCompliance();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="NullReferenceException">value is null</exception>
        protected abstract void SetPowerCompliance(IQualifiedDouble value);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract int GetCount();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract SmuIsRanging GetRangingValue();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract double[] GetSourcesValue();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract double GetComplianceValue();

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected abstract double GetPowerComplianceValue();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected static double GetValue(double[] source, int index)
        {
            // Wraps the index with modulo: with three values, index 7 gives position 1. An empty
            // array makes the modulo throw DivideByZeroException. A negative index keeps its sign
            // under C# %, giving a negative position that throws IndexOutOfRangeException.
            return source[index % source.Length];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        protected static double GetPeak(double[] source)
        {
            // Starts from the first element, so an empty array throws IndexOutOfRangeException
            // here; for {-3, 2} the result is 3.
            double peak = Math.Abs(source[0]);
            for (int step = 0; step < source.Length; step++)
            {
                if (peak < Math.Abs(source[step]))
                {
                    peak = Math.Abs(source[step]);
                }

            }
            return peak;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        protected static double[] Clone(double[] source)
        {
            // A separate array of the same length, so writing to the copy leaves source unchanged;
            // a null source throws NullReferenceException at Length.
            double[] copy = new double[source.Length];
            source.CopyTo(copy, 0);
            return copy;
        }
        #endregion //methods

        /// <summary>
        /// 
        /// </summary>
        public class Default
        {
            /// <summary>
            /// 
            /// </summary>
            public const double Source = 0.0;

            /// <summary>
            /// 
            /// </summary>
            public const double Compliance = 1.0;

            /// <summary>
            /// 
            /// </summary>
            public const double PowerCompliance = 0.00;

            /// <summary>
            /// 
            /// </summary>
            public static readonly SmuIsRanging Ranging = SmuIsRanging.IsAuto;

            /// <summary>
            /// 
            /// </summary>
            public static readonly double[] Sources;

            static Default()
            {
                // Sources is built from Source, so the default list is a single value equal to the
                // default source.
                Sources = new double[] { SmuIListSweepIntrinsic.Default.Source };
            }
        }
    }
}
