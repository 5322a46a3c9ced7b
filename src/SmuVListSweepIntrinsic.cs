/*
 * Defines the shared base for voltage list sweeps of one SMU. It holds the Smu, and it exposes the
 * source list, ranging, compliance and power compliance as properties. Each property forwards to a
 * protected abstract get or set pair whose storage a derived form supplies. Derived forms also
 * turn the setup into per-unit command arrays through the ToCommands overloads and build a lead
 * bias. Static helpers index a list cyclically, find its peak magnitude and copy it.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Agilent.B1500.DataModels;

    using OO = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    using ICommand = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand;
    using AgCommand = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Command;


    using SmuVsRanging    = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRanging;
    using SmuVsRangingSet = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVsRangingSet;
    #endregion


    #region SmuVListSweepIntrinsic
    /// <summary>
    /// Callers such as SmuVListSweepSetup hold the sweep by this abstract type, so the
    /// multi-channel, pulse and staircase forms can replace one another behind it.
    /// </summary>
    public abstract class SmuVListSweepIntrinsic : SetupIntrinsic, OO.ISmuVListSweepIntrinsic
    {
        #region public constant fields
        /// <summary>
        /// Bounds on the number of list points; MaxCount is also the upper end of SourcesRange.
        /// </summary>
        public const int MinCount = 1;
        public const int MaxCount = 1001;
        #endregion


        #region public Default class
        /// <summary>
        /// Constant defaults for a sweep; Sources is a one-element list holding Source.
        /// </summary>
        public class Default
        {
            #region public constant fields
            public const double Source           = 0.0;
            public const double Compliance       = 0.1;
            public const double PowerCompliance  = 0.0;
            #endregion
        
        
            #region public read-only fields
            public static readonly SmuVsRanging Ranging =
                SmuVsRanging.VsAuto;
            
            public static readonly Double[] Sources     = new Double[] {Source};
            #endregion


            #region construction
            public Default() {}
            #endregion
        }
        #endregion


        #region private members
        /// <summary>
        /// Kept in the base so both constructors, the Smu property and Traits share one field.
        /// </summary>
        private Smu smu;
        #endregion


        #region protected construction
        protected SmuVListSweepIntrinsic(Smu smu)
        {
            // Rejects a null Smu at construction, since Traits dereferences it without a check.
            Throw.ForNull(smu);
            this.smu = smu;
        }

        /// <summary>
        /// Copy constructor for derived forms; the Smu field is copied as is, not cloned.
        /// </summary>
        protected SmuVListSweepIntrinsic(SmuVListSweepIntrinsic x) 
            : base(x)
        {
            smu = x.smu;
        }
        #endregion


        #region public abstract methods
        /// <summary>
        /// Builds the bias that SmuVListSweepSetup.FixUpBias hands to an associated bias setup
        /// before commands are written.
        /// </summary>
        public abstract SmuVBiasIntrinsic CreateLeadBias();

        /// <summary>
        /// Returns an intrinsic whose commands are then generated; SmuVListSweepSetup.SetUp calls
        /// ToCommands on this result, not on the original.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1716", Justification="Use standard infrastructure")]
        public abstract SmuVListSweepIntrinsic Inspect();
        
        /// <summary>
        /// The outer index selects the command unit: SmuVListSweepSetup.SetUp writes row i to
        /// Context.Cuios[i], and a null row writes nothing for that unit.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006", Justification="Use standard infrastructure")]
        public abstract ICommand[][] ToCommands();
        
        /// <summary>
        /// Per-step commands; SmuVListSweepSetup.Step passes its arguments through unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006", Justification="Use standard infrastructure")]
        public abstract ICommand[][] ToCommands(int outputIndex);

        [SuppressMessage("Microsoft.Design", "CA1006", Justification="Use standard infrastructure")]
        public abstract ICommand[][] ToCommands(int outputIndex, int outputOrder);
        
        protected abstract SmuVsRanging GetRanging();
        protected abstract void SetRanging(SmuVsRanging value);

        protected abstract SmuVsRangingSet GetRangings();

        protected abstract QualifiedDoubleTable GetSources();
        protected abstract void SetSources(QualifiedDoubleTable value);

        protected abstract IQualifiedDouble GetCompliance();
        protected abstract void SetCompliance(IQualifiedDouble value);

        protected abstract double GetComplianceLimit();

        protected abstract IQualifiedDouble GetPowerCompliance();
        protected abstract void SetPowerCompliance(IQualifiedDouble value);
        
        protected abstract int GetCount();

        /// <summary>
        /// Plain values behind the *Value properties and the serialization forms SourcesIO and
        /// ComplianceIO.
        /// </summary>
        protected abstract SmuVsRanging GetRangingValue();
        protected abstract double[]     GetSourcesValue();
        protected abstract double       GetComplianceValue();
        protected abstract double       GetPowerComplianceValue();
        #endregion


        #region public properties
        [System.Xml.Serialization.XmlIgnore]
        public Smu Smu
        {
            get { return smu; }
            set { smu = Verify.NotNull(value); }
        }

        /// <summary>
        /// Reads through the current Smu, so the result changes when Smu is reassigned.
        /// </summary>
        public virtual SmuTraits Traits
        {
            get { return Smu.Traits; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public SmuVsRanging Ranging
        {
            get { return GetRanging(); }
            set { SetRanging(value);   }
        }

        public SmuVsRangingSet Rangings
        {
            get { return GetRangings(); }
        }


        [System.Xml.Serialization.XmlIgnore]
        public QualifiedDoubleTable Sources
        {
            get { return GetSources(); }
            set { SetSources(value);   }
        }

        /// <summary>
        /// Builds a new range object on each read, from 1.0 to MaxCount (1001.0), with both ends
        /// marked valid; the result does not depend on the current list.
        /// </summary>
        public IQualifiedDoubleRange SourcesRange
        {
            get { return new QualifiedDoubleRange(new QualifiedDouble(1.0D,
                                                                      int.MaxValue, 
                                                                      1.0D,
                                                                      new ValidValidityQualifier()),
                                                  new QualifiedDouble(MaxCount + 0.0D,
                                                                      int.MaxValue, 
                                                                      1.0D,
                                                                      new ValidValidityQualifier())); }
        }


        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble Compliance
        {
            get { return GetCompliance(); }
            set { SetCompliance(value);   }
        }

        /// <summary>The list as numbers, the form XmlSerializer keeps.</summary>
        public double[] SourcesIO { get { return GetSourcesValue(); } set { SetSources(new QualifiedDoubleTable(value, new QualifiedDouble(0.0D))); } }

        /// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
        public double ComplianceIO { get { return GetComplianceValue(); } set { SetCompliance(new QualifiedDouble(value)); } }

        public double ComplianceLimit
        {
            get { return GetComplianceLimit(); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public IQualifiedDouble PowerCompliance
        {
            get { return GetPowerCompliance(); }
            set { SetPowerCompliance(value);   }
        }


        public int Count
        {
            get { return GetCount(); }
        }

        public SmuVsRanging RangingValue
        {
            get { return GetRangingValue(); }
        }

        public double[] SourcesValue
        {
            get { return GetSourcesValue(); }
        }

        public double ComplianceValue
        {
            get { return GetComplianceValue(); }
        }

        public double PowerComplianceValue
        {
            get { return GetPowerComplianceValue(); }
        }
        #endregion


        #region protected static methods
        /// <summary>
        /// Wraps the index around the list: for {1, 2, 3} and index 4, 4 % 3 = 1, which gives 2. An
        /// empty source makes the modulo divide by zero and throw DivideByZeroException. A negative
        /// index gives a negative remainder and an IndexOutOfRangeException.
        /// </summary>
        protected static double GetValue(double[] source, int index)
        {
            return source[index % source.Length];
        }


        /// <summary>
        /// Returns the largest absolute value in the list. For {-3, 2, 1} the start is 3 and no
        /// later magnitude exceeds it, so the result is 3. The first element is read before the
        /// loop, so an empty array throws IndexOutOfRangeException.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1019", Justification="Opearatin on double arrays as if written in MathCAD.")]
        [SuppressMessage("Microsoft.Design", "CA1062", Justification="Opearatin on double arrays as if written in MathCAD.")]
        [SuppressMessage("Microsoft.Design", "CA1006", Justification="Opearatin on double arrays as if written in MathCAD.")]
        protected static double GetPeak(double[] source)
        {
            var peak = Math.Abs(source[0]);
            
            for (int i=0; i<source.Length; i++)
            {
                if (peak < Math.Abs(source[i]))
                {
                    peak = Math.Abs(source[i]);
                }
            }

            return peak;
        }

        /// <summary>
        /// Returns a new array with the same elements, so later writes to either array do not
        /// affect the other; a null source throws on its Length.
        /// </summary>
        protected static double[] Clone(double[] source)
        {
            double[] destination = new double[source.Length];
            source.CopyTo(destination, 0);

            return destination;
        }
        #endregion
    }
    #endregion
}
