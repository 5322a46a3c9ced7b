/*
 * Configures one SMU as a voltage monitor, holding the voltage-measurement ranging and the
 * range-rating parameters. It checks them against the SMU's traits and, on setup, writes the
 * sense-range commands they call for. Assignments through SetRanging store an entry of the SMU's
 * own ranging set. The mode and boundary properties resolve a new entry by combining the requested
 * part with the current other part. RangeRating and RangeRatingCoeff map the rating parameters to
 * and from descriptor and qualified-number forms, and SetUp inspects the boundary before sending
 * fixed-range or auto-range commands to the command unit of the SMU's frame.
 */
namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
    #region Using Directives
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.License.ServiceInterface;

    using ICommand = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.ICommand;
    using ICommandWriter = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ICommandWriter;
    using Command = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.Command;
    using RMParam = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.RMParam;
    using SmuVmFixedRanging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmFixedRanging;
    using ISmuVMonitorSetup = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.ISmuVMonitorSetup;
    using SmuVmRangeRatingOutOfOptionsException = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuVmRangeRatingOutOfOptionsException;
    using ISmuVmRanging = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ISmuVmRanging;
    using ISmuVmRangingSet = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface.ISmuVmRangingSet;

    #endregion


    #region SmuVMonitorSetup
    public class SmuVMonitorSetup : SmuMonitorSetup, ISmuVMonitorSetup
    {
        /// <summary>
        /// Ranging and rating are kept together, so the copy constructor and CloneForPulsed copy
        /// both in one assignment.
        /// </summary>
        private struct VmSetup
        {
            public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRanging Ranging;
            public RMParam Rm;
        }

        /// <summary>
        /// This is a struct, so the copy constructor copies Ranging and Rm by value; RMParam is a
        /// value type too, so a copy never shares its rating with the source setup.
        /// </summary>
        private VmSetup vmParam;

        public SmuVMonitorSetup()
            : this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Starts with automatic voltage ranging and default rating parameters; the auto ranging is
        /// assigned directly rather than looked up in the SMU's set.
        /// </summary>
        public SmuVMonitorSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface.SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            vmParam.Ranging = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRanging.VmAuto;
            vmParam.Rm = new RMParam();
        }

        protected SmuVMonitorSetup(SmuVMonitorSetup x) 
            : base(x)
        {
            vmParam = x.vmParam;
        }

        public override String DatumName
        {
            get { return SmuDscr.VName; }
        }

        /// <summary>
        /// Explicit interface form; setting it goes through the same SetRanging lookup as the
        /// public Ranging.
        /// </summary>
        ISmuVmRanging ISmuVMonitorSetup.Ranging
        {
            get { return vmParam.Ranging; }
            set { SetRanging(value);      }
        }

        public Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRanging Ranging
        {
            get { return vmParam.Ranging; }
            set { SetRanging(value); }
        }

        /// <summary>
        /// The choices come from the current SMU's traits, so they follow the descriptor.
        /// </summary>
        ISmuVmRangingSet ISmuVMonitorSetup.Rangings
        {
            get 
            {
                Smu smu = GetSmu();
                return smu.Traits.VmRangings;
            }
        }

        /// <summary>
        /// The setter rejects a mode outside SmuRanging.Mode.Set. It then resolves, from the SMU's
        /// ranging set, the ranging that pairs the new mode with the current boundary.
        /// </summary>
        public virtual IDescriptor RangingMode
        {
            get { return Ranging.Mode; }
            set
            {
                if (Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.Mode.Set.IndexOf(value) < 0)
                {
                    throw new SmuVmRangingModeOutOfOptionsException(SmuDscr.ToString(),
                                                                    value,
                                                                    Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.Mode.Set);
                }
                
                SetRanging(GetSmu().Traits.VmRangings.Resolve(value, Ranging.Boundary));
            }
        }

        public IDescriptorSet RangingModes
        {
            get { return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.Mode.Set; }
        }

        /// <summary>
        /// The setter accepts a boundary from RangeBoundaries or VBoundary.None, which the list
        /// need not contain, and resolves it together with the current mode.
        /// </summary>
        public virtual IDescriptor RangeBoundary
        {
            get { return Ranging.Boundary; }
            set
            {
                IDescriptorSet boundaries = RangeBoundaries;
                if ((boundaries.IndexOf(value) < 0 &&
                     !Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.VBoundary.None.Equals(value)))
                {
                    throw new SmuVmRangeOutOfOptionsException(GetSmu().Traits.Qualifier.ToString(),
                                                              value,
                                                              boundaries);
                }

                SetRanging(GetSmu().Traits.VmRangings.Resolve(Ranging.Mode, value));
            }
        }

        /// <summary>
        /// Builds a new set of the distinct boundaries in the SMU's ranging set, in first-seen
        /// order, leaving out boundaries with an empty name. For example, boundaries A, A, B and
        /// one with an empty name give {A, B}.
        /// </summary>
        public IDescriptorSet RangeBoundaries
        {
            get
            {
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRangingSet rangings = GetSmu().Traits.VmRangings;
                
                DescriptorSet result = new DescriptorSet();
                for (int i=0; i<rangings.Count; i++)
                {
                    if (result.IndexOf(rangings[i].Boundary) < 0 &&
                        rangings[i].Boundary.Name.Length > 0)
                    {
                        result.Add(rangings[i].Boundary);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// A fixed ranging reports None whatever the rating mode; otherwise Res maps to Ceiling,
        /// Spe to Clipping and any other mode to Net. The setter maps back the same way, accepts
        /// None without changing the mode, and throws for any other descriptor.
        /// </summary>
        public virtual IDescriptor RangeRating
        {
            get
            {
                if (this.vmParam.Ranging is SmuVmFixedRanging)
                {
                     return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.None;
                }
                else
                {
                    switch (this.vmParam.Rm.Mode)
                    {
                    case RMParam.Modes.Res:
                        return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Ceiling;
                    case RMParam.Modes.Spe:
                        return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Clipping;
                    default:
                        return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Net;
                    }
                }
            }
            set
            {
                if (Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Ceiling.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Res);
                }
                else if (Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Clipping.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Spe);
                }
                else if (Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Net.Equals(value))
                {
                    SetRangeRatingMode(RMParam.Modes.Norm);
                }
                else if (!Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.None.Equals(value))
                {
                    throw new SmuVmRangeRatingOutOfOptionsException(SmuDscr.ToString(),
                                                                    value, Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Set);
                }
            }
        }

        /// <summary>
        /// Offers IRating.Confines, while the setter's exception lists IRating.Set.
        /// </summary>
        public IDescriptorSet RangeRatings
        {
            get { return Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.IRating.Confines; }
        }
        
        /// <summary>
        /// Valid only when the rating mode is not Norm and the ranging is not fixed, the same case
        /// in which SetUp sends a threshold; otherwise the result is NaN marked invalid.
        /// </summary>
        public virtual IQualifiedDouble RangeRatingCoeff
        {
            get
            {
                if (this.vmParam.Rm.Mode != RMParam.Modes.Norm &&
                    !(this.vmParam.Ranging is SmuVmFixedRanging))
                {
                    Double coeff = this.vmParam.Rm.Rate;
                    return new IntegralQualifiedDouble(coeff,
                                                       new ValidValidityQualifier());
                }
                else
                {
                    double dummy = Double.NaN;
                    return new IntegralQualifiedDouble(dummy,
                                                       new InvalidValidityQualifier());
                }
            }
            // A null value stores 90. Otherwise the value is rounded with Math.Round's default
            // to-even rule, so 42.5 becomes 42 and 42.6 becomes 43.
            set
            {
                SetRangeRatingCoeff(value == null ?
                                    90 :
                                    (int)Math.Round(value.Value));
            }
        }

        /// <summary>
        /// Gives the stored rate whatever the mode or ranging, unlike RangeRatingCoeff, which
        /// reports it invalid in those cases.
        /// </summary>
        public int RangeRatingCoeffValue
        {
            get
            {
                return vmParam.Rm.Rate;
            }
            set
            {
                SetRangeRatingCoeff(value);
            }
        }

        /// <summary>
        /// Returns null when DatumName is not selected; otherwise the SMU creates the decoder for
        /// the selected descriptor.
        /// </summary>
        public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);
            
            int index = selection.IndexOf(new DatumDescriptor(DatumName));
            if (index >= 0)
            {
                return GetSmu().CreateVmDataDecoder(selection[index]);
            }
            
            return null;
        }


        /// <summary>
        /// Only the boundary is checked, against the SMU's current boundaries.
        /// </summary>
        public override void Inspect()
        {
            InspectBoundary();
        }


        /// <summary>
        /// Copy for pulsed use with automatic ranging, set through SetRanging on the clone only;
        /// the rating parameters are kept.
        /// </summary>
        public override SmuMonitorSetup CloneForPulsed()
        {
            SmuVMonitorSetup clone = new SmuVMonitorSetup(this);
            clone.SetRanging(Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRanging.VmAuto);

            return clone;
        }

        /// <summary>
        /// Inspects first, so a boundary not on offer throws before any command is written. All
        /// commands go to the command unit indexed by the SMU channel's frame.
        /// </summary>
        public override void SetUp()
        {
            Inspect();

            Smu      smu     = GetSmu();
            int      gateway = smu.Channel.FrameIndex;


            // Fixed mode turns auto ranging off, then sets the upper range to the boundary value,
            // in that order.
            if (vmParam.Ranging.Mode.Equals(Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.Mode.Fixed))
            {
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoOff sensRangeAutoOff = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoOff();
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangUpp     sensRangeUpper   = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangUpp();
                sensRangeUpper.Range = vmParam.Ranging.BoundaryValue;
                sensRangeAutoOff.Channel = sensRangeUpper.Channel = smu.Channel;
                Context.Cuios[gateway].Write(sensRangeAutoOff);
                Context.Cuios[gateway].Write(sensRangeUpper);
            } else
            {
                // Auto and limited-auto modes turn auto ranging on, then set its lower limit. The
                // limit is the minimum in Auto mode and the boundary value otherwise.
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoOn sensRangeAutoOn = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoOn();
                
                if (vmParam.Ranging.Mode.Equals(Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.Mode.Auto))
                {
                    Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoLlimMin sensLowLim =  new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoLlimMin();
                    sensRangeAutoOn.Channel = sensLowLim.Channel = smu.Channel;
                    Context.Cuios[gateway].Write(sensRangeAutoOn);
                    Context.Cuios[gateway].Write(sensLowLim);

                }
                else
                {
                    Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoLlim sensLowLim = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoLlim();
                    sensLowLim.Range = vmParam.Ranging.BoundaryValue;
                    sensRangeAutoOn.Channel = sensLowLim.Channel = smu.Channel;                    
                    Context.Cuios[gateway].Write(sensRangeAutoOn);
                    Context.Cuios[gateway].Write(sensLowLim);

                }

                // Chooses the auto-ranging mode from the rating. Res and Spe also send a threshold
                // carrying the rate, so a rate of 90 is sent as 90.0, while any other mode sends
                // no threshold.
                Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoMode sensRangeAutoMode;
                Boolean setThreshold = true;
                switch (vmParam.Rm.Mode)
                {
                    case Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.RMParam.Modes.Res:
                        sensRangeAutoMode = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoModeRes();
                        break;
                    case Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.RMParam.Modes.Spe:
                        sensRangeAutoMode = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoModeSpe();
                        break;
                    default:
                        sensRangeAutoMode = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoModeNorm();
                        setThreshold = false;
                        break;
                }
                sensRangeAutoMode.Channel = smu.Channel;
                Context.Cuios[gateway].Write(sensRangeAutoMode);
                if (setThreshold)
                {
                    Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoThr command3 = new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SensVoltRangAutoThr();
                    command3.Rate = (double)vmParam.Rm.Rate;
                    command3.Channel = smu.Channel;
                    Context.Cuios[gateway].Write(command3);
                }
            }
        }

 
        public override object Clone()
        {
            return new SmuVMonitorSetup(this);
        }
        

        /// <summary>
        /// Stores the entry of the SMU's own ranging set at the index Verify.ContainedIn returns,
        /// rather than the object passed in.
        /// </summary>
        private void SetRanging(ISmuVmRanging value)
        {
            Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SmuVmRangingSet rangings = GetSmu().Traits.VmRangings;
            vmParam.Ranging = rangings[Verify.ContainedIn(rangings, value)];
        }

        private void SetRangeRatingMode(RMParam.Modes mode)
        {
            vmParam.Rm.Mode = mode;
        }

        /// <summary>
        /// No range check is made here; SetUp sends the rate as stored when a threshold applies.
        /// </summary>
        private void SetRangeRatingCoeff(Int32 coeff)
        {
            vmParam.Rm.Rate = coeff;
        }

        /// <summary>
        /// Throws SmuVmRangeOutOfOptionsException when the current boundary is neither in
        /// RangeBoundaries nor VBoundary.None, the same rule the RangeBoundary setter applies.
        /// </summary>
        private void InspectBoundary()
        {
            IDescriptor    boundaryValue = RangeBoundary;
            IDescriptorSet boundaryAll   = RangeBoundaries;

            if (boundaryAll.IndexOf(boundaryValue) < 0 &&
                !Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.SmuRanging.VBoundary.None.Equals(boundaryValue))
            {
                throw new SmuVmRangeOutOfOptionsException(SmuDscr.ToString(),
                                                          boundaryValue,
                                                          boundaryAll);
            }
        }
    }
    #endregion
}
