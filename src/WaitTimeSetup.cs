/*
 * Holds the source and monitor wait-time settings, each a Switch state, a gain coefficient and an
 * offset, and writes them to the instrument. Property setters check and clip incoming values into
 * the CoeffTraits and OffsetTraits bounds and map null to defaults. Setting a state also marks the
 * matching gain valid or invalid. SetUp walks every SMU in the context's configuration and writes
 * one command sequence for the source side and one for the monitor side to the control-unit I/O
 * chosen by the channel's frame index. Clone goes through the copy constructor, which gives the
 * copy its own gain and offset objects.
 */
using System;

using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    // TD_ID=56267  HelpID=[Force and Measure Wait Time Source and Monitor Settings]
    /// <summary>
    /// WaitTimeSetup primitive class.
    /// 
    /// The WaitTimeSetup primitive can be specified on channels (SiUnits) and on 
    /// SmuIStepBias and SmuVStepBias primitives.
    /// 
    /// If the WaitTimeSetup primitive is not specified, all source and measure
    /// units will use standard automatic wait times applied by the B1500.
    /// 
    /// For any source or measure units on which the WaitTimeSetup primitive is 
    /// specified, that primitive's settings will be used instead.
    /// </summary>
    public class WaitTimeSetup
        : Setup, IWaitTimeSetup
    {
        #region Constructor

        /// <summary>
        /// Constructs the WaitTimeMode obj. There is no argument for this constructor.
        /// </summary>
        public WaitTimeSetup()
            : this(new NullSetupContext())
        {
        }

        /// <summary>
        /// Constructs the WaitTimeMode obj. The SetupContext is specified as argument.
        /// </summary>
        public WaitTimeSetup(ISetupContext context)
            : base(context)
        {
            // Both sides start On, so the gains start with a valid qualifier. This matches what
            // SetSourceStat and SetMonitorStat would set, and the constructor has to do it itself
            // because it assigns the fields directly.
            opWait.WtStat	    = mnWait.WtStat		= Switch.On;
            // Defaults come from the traits: gain 1.0 at resolution 0.1 and offset 0.0 at
            // resolution 0.0001. The setters later change Value on these objects rather than
            // replacing them.
            opWait.WtGain	    = new QualifiedDouble(CoeffTraits.DefaultValue, int.MaxValue, CoeffTraits.Resolution, new ValidValidityQualifier());
            opWait.WtOffset	    = new QualifiedDouble(OffsetTraits.DefaultValue, int.MaxValue, OffsetTraits.Resolution, new ValidValidityQualifier());
            mnWait.WtGain	    = new QualifiedDouble(CoeffTraits.DefaultValue, int.MaxValue, CoeffTraits.Resolution, new ValidValidityQualifier());
            mnWait.WtOffset	    = new QualifiedDouble(OffsetTraits.DefaultValue, int.MaxValue, OffsetTraits.Resolution, new ValidValidityQualifier());
        }
        /// <summary>
        /// Copy-Constructs the object.
        /// </summary>
        public WaitTimeSetup(WaitTimeSetup x)
            : base(x)
        {
            // WaitTimeParam is a struct, so this copies the switch; the gain and offset objects
            // are cloned, so the copy does not share them with the source setup.
            this.opWait = x.opWait;
            this.opWait.WtGain = (QualifiedDouble)x.opWait.WtGain.Clone();
            this.opWait.WtOffset = (QualifiedDouble)x.opWait.WtOffset.Clone();
            this.mnWait = x.mnWait;
            this.mnWait.WtGain = (QualifiedDouble)x.mnWait.WtGain.Clone();
            this.mnWait.WtOffset = (QualifiedDouble)x.mnWait.WtOffset.Clone();
        }

        #endregion

        #region Coeff/Offset

        /// <summary>
        /// Bounds for the gain coefficient on either side. The literals in InCoeffRange equal
        /// MinValue minus Resolution and MaxValue plus Resolution, and ClipCoeff clips to
        /// [MinValue, MaxValue].
        /// </summary>
        public class CoeffTraits
        {
            /// <summary>
            /// The minumum value of the Coefficient.
            /// </summary>
            public const double MinValue = 0.0;

            /// <summary>
            /// The maximum value of the Coefficient.
            /// </summary>
            public const double MaxValue = 100.0;

            /// <summary>
            /// The resolution of the Coefficient.
            /// </summary>
            public const double Resolution = 0.1;

            /// <summary>
            /// The default value of the Coefficient.
            /// </summary>
            public const double DefaultValue = 1.0;
        };

        /// <summary>
        /// Bounds for the offset on either side. The offset setters clip into [MinValue, MaxValue]
        /// through the literals in ClipOffset, and DefaultValue replaces a null value.
        /// </summary>
        public class OffsetTraits
        {
            /// <summary>
            /// The minumum value of the Offset.
            /// </summary>
            public const double MinValue = 0.0;

            /// <summary>
            /// The maximum value of the Offset.
            /// </summary>
            public const double MaxValue = 1.0;

            /// <summary>
            /// The resolution of the Offset.
            /// </summary>
            public const double Resolution = 0.0001;

            /// <summary>
            /// The default value of the Offset.
            /// </summary>
            public const double DefaultValue = 0.0;
        };

        #endregion

        #region IWaitTimeSetup メンバ

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IQualifiedDouble SourceCoeff
        {
            get
            {
                return opWait.WtGain;
            }

            set
            {
                // A null value resets the gain to CoeffTraits.DefaultValue (1.0) instead of
                // throwing.
                if (value != null)
                {
                    // Values up to one resolution step outside [0, 100] pass this check and are
                    // then clipped. For example, 100.05 is stored as 100.0 and -0.05 as 0.0, while
                    // 100.1 or -0.1 throws.
                    if (InCoeffRange(value.Value) == false)
                    {
                        throw new WaitTimeSourceCoeffOutOfRangeException(CoeffTraits.MinValue, CoeffTraits.MaxValue);
                    }

                    opWait.WtGain.Value = ClipCoeff(value.Value);
                }
                else
                {
                    opWait.WtGain.Value = CoeffTraits.DefaultValue;
                }
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IQualifiedDouble SourceOffset
        {
            get
            {
                return opWait.WtOffset;
            }

            set
            {
                // There is no range check here: any value is clipped into [0, 1], so 1.5 is stored
                // as 1.0 and -0.2 as 0.0. Null stores 0.0.
                opWait.WtOffset.Value = (value == null) ? OffsetTraits.DefaultValue : ClipOffset(value.Value);
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IDescriptor SourceStat
        {
            get
            {
                return this.GetSourceStat();
            }

            set
            {
                // Null is treated as Switch.Off, and SetSourceStat also updates the gain's
                // validity.
                this.SetSourceStat((value == null) ? Switch.Off : value);
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public IDescriptorSet SourceStats
        {
            get
            {
                // Both stat properties offer the same Switch.Set that SetSourceStat and
                // SetMonitorStat check against.
                return Switch.Set;
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IQualifiedDouble MonitorCoeff
        {
            get
            {
                return mnWait.WtGain;
            }

            set
            {
                if (value != null)
                {
                    if (InCoeffRange(value.Value) == false)
                    {
                        throw new WaitTimeMonitorCoeffOutOfRangeException(CoeffTraits.MinValue, CoeffTraits.MaxValue);
                    }

                    // Same rule as SourceCoeff: 100.05 is clipped to 100.0, while 100.1 or -0.1
                    // throws the monitor-specific exception.
                    mnWait.WtGain.Value = ClipCoeff(value.Value);
                }
                else
                {
                    mnWait.WtGain.Value = CoeffTraits.DefaultValue;
                }
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IQualifiedDouble MonitorOffset
        {
            get
            {
                return mnWait.WtOffset;
            }

            set
            {
                // Same clipping and null default as SourceOffset, applied to the monitor
                // parameters.
                mnWait.WtOffset.Value = (value == null) ? OffsetTraits.DefaultValue : ClipOffset(value.Value);
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public virtual IDescriptor MonitorStat
        {
            get
            {
                return this.GetMonitorStat();
            }

            set
            {
                // Null turns the monitor wait Off.
                this.SetMonitorStat((value == null) ? Switch.Off : value);
            }
        }

        /// <summary>
        /// IWaitTimeSetup acessor
        /// </summary>
        public IDescriptorSet MonitorStats
        {
            get
            {
                return Switch.Set;
            }
        }

        #endregion

        /// <summary>
        /// Wait parameter
        /// </summary>
        struct WaitTimeParam
        {
            /// <summary>
            /// WaitTimeParam is a struct held in fields, so member assignments such as
            /// opWait.WtStat change the field in place. Copying it copies all three members, which
            /// is why the copy constructor then replaces the gain and offset with clones.
            /// </summary>
            public Switch WtStat;
            public QualifiedDouble WtGain;
            public QualifiedDouble WtOffset;
        }


        #region ICloneable メンバ

        /// <summary>
        /// Clones the WaitTimeSetup object.
        /// </summary>
        public override object Clone()
        {
            // The copy constructor gives the new setup its own cloned gain and offset objects for
            // both sides.
            return new WaitTimeSetup(this);
        }

        #endregion

        #region Setup メンバ

        /// <summary>
        /// Writes the source and monitor wait time settings to every SMU channel.
        /// </summary>
        public override void SetUp()
        {
            // Every SMU in the configuration receives the same settings; an empty configuration
            // writes nothing.
            Smu[] smus = this.Context.Configuration.GetSmus();
            foreach ( Smu smu in smus )
            {
                Channel ch = smu.Channel;
                // The channel's frame index selects which control-unit I/O in Context.Cuios
                // receives the commands, so a configuration spanning several frames writes to each
                // frame's I/O.
                int taskFrameIndex = ch.FrameIndex;

                # region Source Wait Setting
                // When the source side is Off, the sequence is SourWaitStatOn, SourWaitAutoOff and
                // SourWaitOffs with a fixed 0.0 offset. The stored gain and offset are not sent.
                if (opWait.WtStat.Equals(Switch.Off))
                {
                    SourWaitStatOn     sourWaitStatOn = new SourWaitStatOn();
                    SourWaitAutoOff    sourWaitAutoOff = new SourWaitAutoOff();
                    SourWaitOffs       sourWaitOffs = new SourWaitOffs();

                    sourWaitStatOn.Channel = sourWaitAutoOff.Channel = sourWaitOffs.Channel = ch;

                    sourWaitOffs.Offset = 0.0;
                    Context.Cuios[taskFrameIndex].Write(sourWaitStatOn);
                    Context.Cuios[taskFrameIndex].Write(sourWaitAutoOff);
                    Context.Cuios[taskFrameIndex].Write(sourWaitOffs);
                }
                else
                {
                    // When On, the stored gain and offset are written after SourWaitStatOn and
                    // SourWaitAutoOn, in that order. With the constructor defaults that is gain
                    // 1.0 and offset 0.0.
                    SourWaitStatOn     sourWaitStatOn = new SourWaitStatOn();
                    SourWaitAutoOn     sourWaitAutoOn = new SourWaitAutoOn();
                    SourWaitGain       sourWaitGain = new SourWaitGain();
                    SourWaitOffs       sourWaitOffs = new SourWaitOffs();

                    sourWaitStatOn.Channel = sourWaitAutoOn.Channel = sourWaitGain.Channel = sourWaitOffs.Channel = ch;

                    sourWaitGain.Gain = this.opWait.WtGain.Value;
                    sourWaitOffs.Offset = this.opWait.WtOffset.Value;
                    Context.Cuios[taskFrameIndex].Write(sourWaitStatOn);
                    Context.Cuios[taskFrameIndex].Write(sourWaitAutoOn);
                    Context.Cuios[taskFrameIndex].Write(sourWaitGain);
                    Context.Cuios[taskFrameIndex].Write(sourWaitOffs);
                }
                #endregion

                #region Monitor Wait Setting
                // The monitor side repeats the source logic with the Sens commands and the mnWait
                // parameters.
                if (this.mnWait.WtStat.Equals(Switch.Off))
                {
                    SensWaitStatOn     sensWaitStatOn = new SensWaitStatOn();
                    SensWaitAutoOff    sensWaitAutoOff = new SensWaitAutoOff();
                    SensWaitOffs       sensWaitOffs = new SensWaitOffs();

                    sensWaitStatOn.Channel = sensWaitAutoOff.Channel = sensWaitOffs.Channel = ch;

                    sensWaitOffs.Offset = 0.0;
                    Context.Cuios[taskFrameIndex].Write(sensWaitStatOn);
                    Context.Cuios[taskFrameIndex].Write(sensWaitAutoOff);
                    Context.Cuios[taskFrameIndex].Write(sensWaitOffs);
                }
                else
                {
                    SensWaitStatOn     sensWaitStatOn = new SensWaitStatOn();
                    SensWaitAutoOn     sensWaitAutoOn = new SensWaitAutoOn();
                    SensWaitGain       sensWaitGain = new SensWaitGain();
                    SensWaitOffs       sensWaitOffs = new SensWaitOffs();

                    sensWaitStatOn.Channel = sensWaitAutoOn.Channel = sensWaitGain.Channel = sensWaitOffs.Channel = ch;

                    sensWaitGain.Gain = this.mnWait.WtGain.Value;
                    sensWaitOffs.Offset = this.mnWait.WtOffset.Value;
                    Context.Cuios[taskFrameIndex].Write(sensWaitStatOn);
                    Context.Cuios[taskFrameIndex].Write(sensWaitAutoOn);
                    Context.Cuios[taskFrameIndex].Write(sensWaitGain);
                    Context.Cuios[taskFrameIndex].Write(sensWaitOffs);
                }
            }
            #endregion
        }

        #endregion

        #region Raw Coeff & Offset

        private static double ClipCoeff(double value)
        {
            // Clamps into [0, 100], so 150 becomes 100 and -3 becomes 0.
            return Math.Max(0.0, Math.Min(100.0, value));
        }

        private static double ClipOffset(double value)
        {
            return Math.Max(0.0, Math.Min(1.0, value));
        }

        #endregion

        #region % Bounding

        private static bool InCoeffRange(double value)
        {
            // Exclusive bounds one resolution step beyond the clip limits, so a value such as
            // 100.05 is accepted and later clipped.
            return (-0.1 < value) && (value < 100.1);
        }

        private static bool InOffsetRange(double value)
        {
            return (-0.0001 < value) && (value < 1.0001);
        }

        #endregion

        private IDescriptor GetSourceStat()
        {
            return this.opWait.WtStat;
        }

        private void SetSourceStat(IDescriptor value)
        {
            // IndexOf returns a negative index when the descriptor is not in Switch.Set, and that
            // case throws the source-specific options exception.
            int index = Switch.Set.IndexOf(value);

            if (index < 0)
            {
                throw new SrcWaitStatOutOfOptionsException(value, Switch.Set);
            }

            // The element from Switch.Set is stored rather than the argument. The gain's validity
            // follows the state (Off makes it invalid, On makes it valid), and the offset's
            // validity is left as is.
            this.opWait.WtStat = Switch.Set[index];
            if (this.opWait.WtStat.Equals(Switch.Off) == true)
            {
                this.opWait.WtGain.ValidityBase = new InvalidValidityQualifier();
            }
            else
            {
                this.opWait.WtGain.ValidityBase = new ValidValidityQualifier();
            }
        }

        private IDescriptor GetMonitorStat()
        {
            return this.mnWait.WtStat;
        }

        private void SetMonitorStat(IDescriptor value)
        {
            int index = Switch.Set.IndexOf(value);

            if (index < 0)
            {
                throw new MntWaitStatOutOfOptionsException(value, Switch.Set);
            }

            // Works as SetSourceStat does, for the monitor side: the stored element comes from
            // Switch.Set and the monitor gain's validity follows Off or On.
            this.mnWait.WtStat = Switch.Set[index];
            if (this.mnWait.WtStat.Equals(Switch.Off) == true)
            {
                this.mnWait.WtGain.ValidityBase = new InvalidValidityQualifier();
            }
            else
            {
                this.mnWait.WtGain.ValidityBase = new ValidValidityQualifier();
            }
        }

        #region member変数
        /// <summary>
        /// opWait holds the source settings and mnWait the monitor settings, as read and written by
        /// the Source and Monitor properties and by SetUp.
        /// </summary>
        WaitTimeParam opWait;
        WaitTimeParam mnWait;
        #endregion
    }
}
