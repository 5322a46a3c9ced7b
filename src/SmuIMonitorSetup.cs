/*
 * Configures how an SMU measures current while it is monitored. Two settings are kept together in
 * the private ImSetup struct: a ranging choice (a mode plus a boundary) and a range-rating mode
 * with its rate coefficient. Setters check each choice against the SMU's traits, and mode and
 * boundary are resolved together into one ranging from the traits' set. SetUp rechecks the
 * boundary, then writes the auto-range, limit and rating commands for the SMU's channel to the
 * interface of its frame. CloneForPulsed returns a copy forced to plain auto ranging with normal
 * rating.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    public class SmuIMonitorSetup : SmuMonitorSetup, ISmuIMonitorSetup
	{
        #region Private Member
        /// <summary>
        /// The current ranging and range-rating parameters, read by SetUp when writing commands.
        /// </summary>
        private ImSetup     imParam;
        #endregion
        #region Constructors
        public SmuIMonitorSetup() : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }
        public SmuIMonitorSetup(ISetupContext context, SmuDescriptor smuDscr) : base(context, smuDscr)
        {
            // These defaults are assigned directly, without the check against the SMU's range set
            // that SetRanging performs.
            this.imParam.Ranging = SmuImRanging.Im1uALimitedAuto;
            this.imParam.Rm      = new RMParam();
        }
        protected SmuIMonitorSetup(SmuIMonitorSetup x) : base(x)
        {
            // A struct assignment, so both fields are copied into the new instance.
            this.imParam = x.imParam;
        }
        #endregion
        #region Implements SmuMonitorSetup
        public override string DatumName
        {
            get
            {
               return SmuDscr.IName;
            }
        }
        #endregion
        #region Implements ISetup
        public override bool Mutable
        {
            get
            {
                return base.Mutable;
            }
        }
        #endregion
        #region Public Properties
        #region ISmuIMonitorSetup
        /// <summary>
        /// The interface property and the public Ranging share SetRanging, so both reject rangings
        /// the SMU does not offer.
        /// </summary>
        ISmuImRanging ISmuIMonitorSetup.Ranging
        {
            get
            {
                return this.imParam.Ranging;
            }
            set
            {
                SetRanging(value);
            }
        }
        public SmuImRanging Ranging
        {
            get
            {
                return this.imParam.Ranging;
            }
            set
            {
                SetRanging(value);
            }
        }
        ISmuImRangingSet ISmuIMonitorSetup.Rangings
        {
            get
            {
                // Read from the SMU traits; GetSmu secures the SMU on first use.
                return this.GetSmu().Traits.ImRangings;
            }
        }
        public    virtual IDescriptor RangingMode
        {
            get
            {
                return Ranging.Mode;
            }
            set
            {
                // The mode must be in SmuRanging.Mode.Set. It is then resolved together with the
                // current boundary into one ranging from the SMU's set.
                if(0 > SmuRanging.Mode.Set.IndexOf(value))
                {
                    throw new SmuImRangingModeOutOfOptionsException(this.SmuDscr.ToString(), value, SmuRanging.Mode.Set);
                }
                SetRanging(GetSmu().Traits.ImRangings.Resolve(value, this.Ranging.Boundary));
            }
        }
        public    IDescriptorSet  RangingModes
        {
            get
            {
                return SmuRanging.Mode.Set;
            }
        }
        public    virtual IDescriptor RangeBoundary
        {
            get
            {
                return Ranging.Boundary;
            }
            set
            {
                IDescriptorSet  Boundarys = RangeBoundaries;
                // Accepts a boundary from RangeBoundaries or the None boundary; the current mode
                // is kept and resolved with the new boundary.
                if(0 > Boundarys.IndexOf(value) && !SmuRanging.IBoundary.None.Equals(value))
                {
                    throw new SmuImRangeOutOfOptionsException(this.SmuDscr.ToString(), value, Boundarys);
                }
                this.SetRanging(GetSmu().Traits.ImRangings.Resolve(this.Ranging.Mode, value));
            }
        }
        public    IDescriptorSet  RangeBoundaries
        {
            get
            {
                // Collects distinct boundaries across the SMU's rangings and skips unnamed ones.
                // Four rangings sharing boundary B1, plus one with an empty name, yield just {B1}.
                SmuImRangingSet Set = GetSmu().Traits.ImRangings;
                DescriptorSet   result = new DescriptorSet();
                for(int index=0; index<Set.Count; ++index)
                {
                    if(0 > result.IndexOf(Set[index].Boundary) && Set[index].Boundary.Name.Length > 0)
                    {
                        result.Add(Set[index].Boundary);
                    }
                }
                return result;
            }
        }
        public    virtual IDescriptor RangeRating
        {
            get
            {
                // Fixed ranging reports None whatever Rm holds. Otherwise Res maps to Ceiling, Spe
                // to Clipping, and any other mode to Net.
                if(imParam.Ranging is SmuImFixedRanging)
                {
                    return SmuRanging.IRating.None;
                }
                else
                {
                    switch(imParam.Rm.Mode)
                    {
                    case RMParam.Modes.Res:
                        return SmuRanging.IRating.Ceiling;
                    case RMParam.Modes.Spe:
                        return SmuRanging.IRating.Clipping;
                    default:
                        return SmuRanging.IRating.Net;
                    }
                }
            }
            set
            {
                // Inverse of the getter. None is accepted and ignored, leaving the mode unchanged;
                // any value outside the four throws.
                if(SmuRanging.IRating.Ceiling.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Res);
                }
                else if(SmuRanging.IRating.Clipping.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Spe);
                }
                else if(SmuRanging.IRating.Net.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Norm);
                }
                else if(SmuRanging.IRating.None.Equals(value))
                {
                    return;
                }
                else
                {
                    throw new SmuImRangeRatingOutOfOptionsException(this.SmuDscr.ToString(), value, SmuRanging.IRating.Set);
                }
                return;
            }
        }
        public    IDescriptorSet  RangeRatings
        {
            get
            {
                return SmuRanging.IRating.Confines;
            }
        }
        public    virtual IQualifiedDouble RangeRatingCoeff
        {
            get
            {
                // The coefficient is valid only in Res or Spe mode with non-fixed ranging;
                // otherwise it reports NaN marked invalid.
                return (RMParam.Modes.Norm == imParam.Rm.Mode || imParam.Ranging is SmuImFixedRanging) ? (IQualifiedDouble)new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier()) : new IntegralQualifiedDouble(imParam.Rm.Rate, new ValidValidityQualifier());
            }
            set
            {
                // Null sets 90. Other values pass through Math.Round, which rounds halves to even:
                // 85.4 gives 85 and 86.5 gives 86.
                this.SetRangeRatingCoeff((null == value) ? 90 : (int)Math.Round(value.Value));
            }
        }
        public    int     RangeRatingCoeffValue
        {
            get
            {
                // The raw rate, returned even when the rating mode or a fixed ranging makes it
                // unused.
                return imParam.Rm.Rate;
            }
            set
            {
                SetRangeRatingCoeff(value);
            }
        }
        #endregion
        public    override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection)
        {
            int index;

            Throw.ForNull(selection);
            index = selection.IndexOf(new DatumDescriptor(this.DatumName));
            try
            {
                // Null when this current is not selected. A NotSupportedException from decoder
                // creation is rethrown as IMonitorNotSupportedException naming the SMU.
                return (0 <= index) ? this.GetSmu().CreateImDataDecoder(selection[index]) : null;
            }
            catch(System.NotSupportedException)
            {
                throw new IMonitorNotSupportedException(SmuDscr.ToString());
            }
        }
        public    override SmuMonitorSetup    CloneForPulsed()
        {
            SmuIMonitorSetup    result = new SmuIMonitorSetup(this);

            // ImAuto goes through the same check against the SMU's range set as any other ranging.
            result.SetRanging(SmuImRanging.ImAuto);
            result.SetRangeRatingMode(RMParam.Modes.Norm);
            return result;
        }
        public    override void   Inspect ()
        {
            InspectBoundary();
        }
        #endregion
        #region ISetup
        public    override void   SetUp ()
        {
            // Validates before anything is written, so a bad boundary throws with no commands
            // sent.
            Inspect();

            Smu             smu = this.GetSmu();
            // The frame index selects which interface in Context.Cuios receives the commands.
            int             frame = smu.Channel.FrameIndex;

            // Fixed ranging turns auto ranging off, then sets the upper range to the boundary
            // value.
            if(this.imParam.Ranging.Mode.Equals(SmuRanging.Mode.Fixed))
            {
                SensCurrRangAutoOff     off = new SensCurrRangAutoOff();
                SensCurrRangUpp         rang = new SensCurrRangUpp();

                rang.Range = this.imParam.Ranging.BoundaryValue;
                off.Channel = rang.Channel = smu.Channel;
                Context.Cuios[frame].Write(off);
                Context.Cuios[frame].Write(rang);
            }
            else
            {
                SensCurrRangAutoOn              on = new SensCurrRangAutoOn();
                SensCurrRangAutoLlimMin         min;
                SensCurrRangAutoLlim            llim;

                // Auto mode turns auto ranging on with the minimum lower limit; any other mode
                // turns it on with the lower limit set to the boundary value.
                if(this.imParam.Ranging.Mode.Equals(SmuRanging.Mode.Auto))
                {
                    min = new SensCurrRangAutoLlimMin();
                    on.Channel = min.Channel = smu.Channel;
                    Context.Cuios[frame].Write(on);
                    Context.Cuios[frame].Write(min);
                }
                else
                {
                    llim = new SensCurrRangAutoLlim();
                    llim.Range = this.imParam.Ranging.BoundaryValue;
                    on.Channel = llim.Channel = smu.Channel;
                    Context.Cuios[frame].Write(on);
                    Context.Cuios[frame].Write(llim);
                }

                SensCurrRangAutoMode        mode;
                bool                        setRate;
                // Res and Spe also send a threshold carrying Rm.Rate; any other mode sends only
                // the normal-mode command.
                switch(imParam.Rm.Mode)
                {
                case RMParam.Modes.Res:
                    mode        = new SensCurrRangAutoModeRes();
                    setRate = true;
                    break;
                case RMParam.Modes.Spe:
                    mode        = new SensCurrRangAutoModeSpe();
                    setRate = true;
                    break;
                default:
                    mode        = new SensCurrRangAutoModeNorm();
                    setRate = false;
                    break;
                }
                mode.Channel = smu.Channel;
                Context.Cuios[frame].Write(mode);

                SensCurrRangAutoThr         thr;
                if(setRate)
                {
                    thr = new SensCurrRangAutoThr();
                    thr.Rate = imParam.Rm.Rate;
                    thr.Channel = smu.Channel;
                    Context.Cuios[frame].Write(thr);
                }
            }
        }
        public    void    FixUpImRanging(CurrentComplianceTable table)
        {
            Smu smu = this.GetSmu();
        }
        public    override object Clone()
        {
            return new SmuIMonitorSetup(this);
        }
        #endregion
        #region Accessor Implementations
        private void    SetRanging(ISmuImRanging value)
        {
            SmuImRangingSet set = GetSmu().Traits.ImRangings;
            // Stores the set's own entry at the index returned by Verify.ContainedIn, rather than
            // the value passed in.
            this.imParam.Ranging = set [Verify.ContainedIn(set, value)];
        }
        private void    SetRangeRatingMode(RMParam.Modes mode)
        {
            this.imParam.Rm.Mode = mode;
        }
        private void    SetRangeRatingCoeff(int coeff)
        {
            this.imParam.Rm.Rate = coeff;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Applies the RangeBoundary setter's rule to the stored ranging, which the constructor
        /// defaults or a copy may have set without that check.
        /// </summary>
        private void InspectBoundary()
        {
            IDescriptor boundary = RangeBoundary;
            IDescriptorSet boundarys = RangeBoundaries;
            if(0 > boundarys.IndexOf(boundary) && !SmuRanging.IBoundary.None.Equals(boundary))
            {
                throw new SmuImRangeOutOfOptionsException(this.SmuDscr.ToString(), boundary, boundarys);
            }
        }
        #endregion
        #region ImSetup
        /// <summary>
        /// A value type, so copying a setup copies these fields rather than sharing the struct.
        /// </summary>
        private struct ImSetup
        {
            public SmuImRanging     Ranging;
            public RMParam          Rm;
        }
        #endregion
    }
}
