/*
 * Holds the shared timing of a pulsed IV measurement (period, measurement delay and pulse
 * averaging count) together with a sequence of per-channel pulse setups. The timing is kept as raw
 * doubles that XML serialization reads through the IO properties. The IQualifiedDouble properties
 * wrap the same fields and range-check on set. SetUp picks a single-channel or multi-channel path
 * by sequence length. Each path re-verifies the stored timing before any channel is written, then
 * presets and sets up every entry whose pulse unit is not a NullSmu.
 */
using System ;
using System.Xml.Serialization ;

using Agilent.B1500.DataModels ;
using Agilent.B1500.Instrumentation.Bus ;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives ;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface ;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface ;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics ;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics ;
using Agilent.B1500.License ;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class MultiChannelIvPulseSetup : Setup, IMultiChannelIvPulseSetup
	{
		/// <summary>
		/// Bounds for the averaging count; VerifyPulseAveragingCount checks the same 1 to 1023
		/// range with literals.
		/// </summary>
		public class PulseAveragingCountTraits
		{
			public const double MinValue     = 1.0 ;
			public const double MaxValue     = 1023.0 ;
			public const double DefaultValue = 1.0 ;
			public const double Resolution   = 1.0 ;
		}

		/// <summary>
		/// Values used by the constructors and by the setters when they are given null.
		/// </summary>
		public class Default
		{
			public const double PulseAveragingCount = 1 ;

			public static readonly double HoldTime = 0.0 ;
			public static readonly double Period = SmuPulseTimingTraits.VirtualSmu.Period.DefaultValue ;
			public static readonly double MeasurementDelayTime = SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.DefaultValue ;
		}

		//
		// Constructors
		//

		static MultiChannelIvPulseSetup()
		{
			// Ten typical averaging counts in 1, 2, 5 steps from 1 to 1000, built once and shared
			// by every instance.
			IQualifiedDouble[] instance = 
					new IQualifiedDouble[]{
					new FullScaleQualifiedDouble( 1.0 ),
					new FullScaleQualifiedDouble( 2.0 ),
					new FullScaleQualifiedDouble( 5.0 ),
					new FullScaleQualifiedDouble( 10.0 ),
					new FullScaleQualifiedDouble( 20.0 ),
					new FullScaleQualifiedDouble( 50.0 ),
					new FullScaleQualifiedDouble( 100.0 ),
					new FullScaleQualifiedDouble( 200.0 ),
					new FullScaleQualifiedDouble( 500.0 ),
					new FullScaleQualifiedDouble( 1000.0 )
			} ;
			typicalPulseAveragingCounts = instance ;
		}

		public MultiChannelIvPulseSetup()
			: this( new NullSetupContext() )
		{
		}

		public MultiChannelIvPulseSetup( ISetupContext context )
			: base( context )
		{
			// Unlike the bias setup, neither constructor presets the sequence; Preset or SetUp
			// does that later.
			sequence = new SmuIvPulseChannelSetupSequence() ;
			holdTime = Default.HoldTime ;
			period = Default.Period ;
			measurementDelayTime = Default.MeasurementDelayTime ;
			pulseAveragingCount = 1.0 ;
		}

		protected MultiChannelIvPulseSetup( ISetupContext context, SmuIvPulseChannelSetupSequence sequence )
			: base( context )
		{
			// Rejects a null sequence and keeps the caller's object rather than copying it.
			Throw.ForNull( sequence ) ;
			this.sequence = sequence ;
			holdTime = Default.HoldTime ;
			period = Default.Period ;
			measurementDelayTime = Default.MeasurementDelayTime ;
			pulseAveragingCount = 1.0 ;
		}

		protected MultiChannelIvPulseSetup( MultiChannelIvPulseSetup x )
			: base( x )
		{
			// Clones the sequence and copies all four timing fields.
			sequence = (SmuIvPulseChannelSetupSequence) x.sequence.Clone() ;
			holdTime = x.holdTime ;
			period = x.period ;
			measurementDelayTime = x.measurementDelayTime ;
			pulseAveragingCount = x.pulseAveragingCount ;
		}

		//
		// IMultiChannelIvPulseSetup methods
		//

		[XmlIgnore]
		ISmuIvPulseChannelSetupSequence IMultiChannelIvPulseSetup.Sequence
		{
			get
			{
				return sequence ;
			}
		}

		//
		// Public methods
		//

		[XmlIgnore]
		public SmuIvPulseChannelSetupSequence Sequence
		{
			get
			{
				return sequence ;
			}
		}

		/// <summary>
		/// Setting this replaces the sequence through CreateSequence, so a subclass can supply its
		/// own sequence type; the new entries are not preset here.
		/// </summary>
		[XmlArrayItem( typeof(SmuIvPulseChannelSetup) )]
		public virtual SmuIvPulseChannelSetup[] SetupSequenceIO
		{
			get
			{
				return sequence.ToArray() ;
			}
			set
			{
				sequence = CreateSequence( value ) ;
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble Period
		{
			// Reading qualifies the stored period; setting range-checks the value, and null stores
			// the default.
			get
			{
				return GetPeriod() ;
			}
			set
			{
				SetPeriod( value ) ;
			}
		}

		public double PeriodIO
		{
			get
			{
				return period ;
			}
			// Stores the raw value with no range check; SetUp verifies it when the sequence has
			// entries.
			set
			{
				period = value ;
			}
		}

		[XmlIgnore]
		public IQualifiedDouble[] Periods
		{
			get
			{
				return SmuPulseTimingTraits.VirtualSmu.Period.TypicalValues.ToArray() ;
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble MeasurementDelayTime
		{
			get
			{
				return GetMeasurementDelayTime() ;
			}
			set
			{
				SetMeasurementDelayTime( value ) ;
			}
		}

		public double MeasurementDelayTimeIO
		{
			get
			{
				return measurementDelayTime ;
			}
			set
			{
				measurementDelayTime = value ;
			}
		}

		[XmlIgnore]
		public IQualifiedDouble[] MeasurementDelayTimes
		{
			get
			{
				return SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.TypicalValues.ToArray() ;
			}
		}

		[XmlIgnore]
		public virtual IQualifiedDouble PulseAveragingCount
		{
			get
			{
				return GetPulseAveragingCount() ;
			}
			set
			{
				SetPulseAveragingCount( value ) ;
			}
		}

		public double PulseAveragingCountIO
		{
			get
			{
				return pulseAveragingCount ;
			}
			set
			{
				pulseAveragingCount = value ;
			}
		}

		[XmlIgnore]
		public IQualifiedDouble[] PulseAveragingCounts
		{
			get
			{
				// Returns the static array itself, so every instance hands out the same array.
				return typicalPulseAveragingCounts ;
			}
		}

		public void SetHoldTime( IQualifiedDouble value )
		{
			// A null value resets the hold time to the default of 0.0.
			holdTime = null == value ? Default.HoldTime : value.Value ;
		}

		public override object Clone()
		{
			return new MultiChannelIvPulseSetup( this ) ;
		}

		public override void Preset( ISetupContext context )
		{
			base.Preset( context ) ;

			// Each entry is preset with the given context after the base class.
			for ( int index = 0 ; index < sequence.Count ; ++index ) {
				sequence[index].Preset( context ) ;
			}
		}

		public override void SetUp()
		{
			// A single channel takes the single-channel path, more channels take the multi-channel
			// path. A count of 0 writes nothing but still updates the lamp.
			switch ( sequence.Count ) {
			case 1 :
				SetUpForSingleChannel() ;
				break ;
			case 0 :
				break ;
			default :
				SetUpForMultiChannel() ;
				break ;
			}
			UpdateHighVoltageLamp() ;
		}

		protected void ParseAsAutoMeasurementDelayTime( string value )
		{
			// Only the text AUTO is accepted, ignoring surrounding white space but not case; null
			// or any other text throws ArgumentException. The value is stored through the
			// verifying property setter.
			if ( null != value && value.Trim() == "AUTO" ) {
				MeasurementDelayTime = SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.CreateAutoMeasurementDelay() ;
			} else {
				throw new ArgumentException() ;
			}
		}

		//
		// Protected/private methods
		//

		protected virtual SmuIvPulseChannelSetupSequence CreateSequence( SmuIvPulseChannelSetup[] setups )
		{
			return new SmuIvPulseChannelSetupSequence( setups ) ;
		}

		private void SetUpForSingleChannel()
		{
			// The assignment inside the call writes the qualified value back into the field before
			// checking it. Unlike the multi-channel path, this path does not check the measurement
			// delay.
			VerifyPeriod( period = GetPeriod().Value ) ;
			VerifyPulseAveragingCount( pulseAveragingCount = GetPulseAveragingCount().Value ) ;

			SetUpSequenceForSingleChannel() ;
		}

		private void SetUpForMultiChannel()
		{
			// All three timing values are checked before any entry is touched, so an out-of-range
			// value throws with no channel written.
			VerifyPeriod( period = GetPeriod().Value ) ;
			VerifyMeasurementDelayTime( measurementDelayTime = GetMeasurementDelayTime().Value ) ;
			VerifyPulseAveragingCount( pulseAveragingCount = GetPulseAveragingCount().Value ) ;

			SetUpSequenceForMultiChannel() ;
		}

		private void SetUpSequenceForSingleChannel()
		{
			// Only the first entry is used; if its pulse unit is a NullSmu, nothing is written.
			SmuIvPulseChannelSetup setup = sequence[0] ;
			if ( setup.Pulse.ChannelUnit is NullSmu ) {
				return ;
			}

			setup.Preset( Context ) ;
			setup.SetUpForSingle() ;
		}

		private void SetUpSequenceForMultiChannel()
		{
			int count = sequence.Count ;
			for ( int index = 0 ; index < count ; ++index ) {
				SmuIvPulseChannelSetup setup = sequence[index] ;

				// NullSmu entries are skipped without ending the loop; each other entry is preset
				// with Context right before its SetUp.
				if ( setup.Pulse.ChannelUnit is NullSmu ) {
					continue ;
				}
				setup.Preset( Context ) ;
				setup.SetUp() ;
			}
		}

		private IQualifiedDouble GetPeriod()
		{
			return SmuPulseTimingTraits.VirtualSmu.QualifyPeriod( period ) ;
		}

		private void SetPeriod( IQualifiedDouble value )
		{
			period = VerifyPeriod( null == value ? Default.Period : value.Value ) ;
		}

		private IQualifiedDouble GetMeasurementDelayTime()
		{
			// A stored delay of 0 is not qualified; an auto delay object is returned instead.
			if ( 0 != measurementDelayTime ) {
				return SmuPulseTimingTraits.VirtualSmu.QualifyMeasurementDelay( measurementDelayTime ) ;
			} else {
				return SmuPulseTimingTraits.VirtualSmu.MeasurementDelay.CreateAutoMeasurementDelay() ;
			}
		}

		private void SetMeasurementDelayTime( IQualifiedDouble value )
		{
			// Null falls back to the default before verification, so the default is range-checked
			// as well.
			measurementDelayTime = VerifyMeasurementDelayTime( null == value ? Default.MeasurementDelayTime : value.Value ) ;
		}

		private IQualifiedDouble GetPulseAveragingCount()
		{
			return CreateQualifiedDouble( pulseAveragingCount, 1.0 ) ;
		}

		private void SetPulseAveragingCount( IQualifiedDouble value )
		{
			pulseAveragingCount = VerifyPulseAveragingCount( null == value ? 1.0 : value.Value ) ;
		}

		private double VerifyPeriod( double value )
		{
			double verifiedValue = value ;
			SmuPulseTimingTraits.PeriodTraits traits = GetPeriodTraits() ;
			// Bounds are inclusive: MinValue and MaxValue themselves pass, and anything outside
			// them throws with both limits.
			if ( verifiedValue < traits.MinValue || verifiedValue > traits.MaxValue ) {
				throw new SmuPulsePeriodOutOfRangeException( traits.MinValue, traits.MaxValue ) ;
			}

			return verifiedValue ;
		}

		private double VerifyMeasurementDelayTime( double value )
		{
			// The value is qualified before the check, and a qualified result of 0 skips the range
			// test entirely.
			double verifiedValue = SmuPulseTimingTraits.VirtualSmu.QualifyMeasurementDelay( value ).Value ;
			SmuPulseTimingTraits.MeasurementDelayTraits traits = GetMeasurementDelayTraits() ;
			if ( 0.0 != verifiedValue ) {
				if ( verifiedValue < traits.MinValue || verifiedValue > traits.MaxValue ) {
					throw new SmuPulseMeasurementDelayTimeOutOfRangeException( traits.MinValue, traits.MaxValue ) ;
				}
			}

			return verifiedValue ;
		}

		private double VerifyPulseAveragingCount( double count )
		{
			// The range 1 to 1023 is inclusive, with no integer check: 1023 and 2.5 pass, while
			// 0.5 and 1024 throw.
			if ( count < 1  || count > 1023 ) {
				throw new SmuPulseAveragingCountOutOfRangeException( 1, 1023 ) ;
			}

			return count ;
		}

		private SmuPulseTimingTraits.PeriodTraits GetPeriodTraits()
		{
			return SmuPulseTimingTraits.VirtualSmu.Period ;
		}

		private SmuPulseTimingTraits.MeasurementDelayTraits GetMeasurementDelayTraits()
		{
			return SmuPulseTimingTraits.VirtualSmu.MeasurementDelay ;
		}

		private IQualifiedDouble CreateQualifiedDouble( double value, double resolution )
		{
			// Wraps the averaging count with resolution 1.0 and a valid qualifier.
			return new QualifiedDouble( value, int.MaxValue, resolution, new ValidValidityQualifier() ) ;
		}

		//
		// Static fields
		//
		private static readonly IQualifiedDouble[] typicalPulseAveragingCounts ;

		//
		// Private fields
		//
		private SmuIvPulseChannelSetupSequence sequence ;
		private double holdTime ;
		private double period ;
		/// <summary>
		/// A value of 0 is read as auto by GetMeasurementDelayTime and skips the range check in
		/// VerifyMeasurementDelayTime.
		/// </summary>
		private double measurementDelayTime ;
		private double pulseAveragingCount ;
	}
}
