/*
 * Models a pulsed voltage list sweep on one SMU channel: a list of pulse peak voltages around a
 * fixed pulse base, with a current compliance. Ranging, pulse base, peaks, compliance and power
 * compliance live together in one private struct, and all limits come from pulsed traits built
 * over the SMU's base traits. Setters check each value against those limits before storing it.
 * Inspect writes normalized values back and re-checks everything, including the power limits. The
 * ToCommands overloads then turn the stored state into per-frame command arrays.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuVPulseListSweepIntrinsic : SmuVListSweepIntrinsic, ISmuVPulseIntrinsic
	{
		#region Default[nested]
		/// <summary>
		/// Adds a zero pulse base to the inherited defaults; the Ranging and Sources defaults used
		/// by the constructors come from the base Default.
		/// </summary>
		public new class Default : SmuVListSweepIntrinsic.Default
		{
			public const double PulseBase = 0.0;
		};
		#endregion

		#region constructors
		/// <summary>
		/// Creates the sweep with default settings on a virtual SMU, for XmlSerializer.
		/// </summary>
		public SmuVPulseListSweepIntrinsic() : this( new VirtualSmu() )
		{
		}

		/// <summary>
		/// Fills the state directly without running the range checks: base default ranging, zero
		/// pulse base, a zero-filled list as long as Default.Sources, 0.1 compliance and zero power
		/// compliance.
		/// </summary>
		public SmuVPulseListSweepIntrinsic( Smu smu ) : base( smu )
		{
			this.vs.Ranging = Default.Ranging;
			this.vs.PulseBase = 0.0;
			this.vs.Sources = new double[Default.Sources.Length];
			for( int i = 0; i < this.vs.Sources.Length; ++i )
				this.vs.Sources[i] = 0.0;
			this.vs.Compliance = 0.1;
			this.vs.PowerCompliance = 0.0;
		}

		/// <summary>
		/// Each setting from the plain list sweep goes through its checking setter, and a setting
		/// that throws (for example a peak beyond the pulsed limit) is replaced by its default, so
		/// bad values never make this conversion fail; the pulse base always starts at zero.
		/// </summary>
		public SmuVPulseListSweepIntrinsic( SmuVListSweepIntrinsic x ) : base( x )
		{
			try { this.SetRanging( x.RangingValue ); } catch { this.vs.Ranging = Default.Ranging; }
			this.vs.PulseBase = 0.0;
			try { this.SetSources( x.Sources ); }
			catch
			{
				this.vs.Sources = new double[Default.Sources.Length];
				for( int i = 0; i < this.vs.Sources.Length; ++i )
					this.vs.Sources[i] = 0.0;
			}
			try { this.SetCompliance( x.Compliance ); } catch { this.vs.Compliance = 0.1; }
			try { this.SetPowerCompliance( x.PowerCompliance ); } catch { this.vs.PowerCompliance = 0.0; }
		}

		protected SmuVPulseListSweepIntrinsic( SmuVPulseListSweepIntrinsic x ) : base( x )
		{
			// Copying the struct copies its fields, so the clone shares the same Sources array
			// reference; the setters in this class assign a new array rather than editing the
			// shared one.
			this.vs = x.vs;
		}
		#endregion

		#region properties
		[XmlIgnore]
		public override SmuTraits Traits
		{
			get
			{
				// A new wrapper is built on every read, and every limit check in this class goes
				// through it.
				return new PulsedSmuTraits( base.Traits );
			}
		}
		#endregion

		#region accessors
		[XmlIgnore]
		public IQualifiedDouble PulseBase
		{
			get
			{
				return this.GetPulseBase();
			}
			set
			{
				this.SetPulseBase( value );
			}
		}

		/// <summary>The pulse base as a number, the form XmlSerializer keeps.</summary>
		public double PulseBaseIO { get { return this.vs.PulseBase; } set { this.vs.PulseBase = value; } }
		#endregion

		#region implementation of ICloneable
		public override object Clone()
		{
			return new SmuVPulseListSweepIntrinsic( this );
		}
		#endregion

		#region hook operations
		/// <summary>
		/// The lead bias holds the pulse base as its source with this sweep's compliance, so the
		/// channel rests at the base between pulses.
		/// </summary>
		public override SmuVBiasIntrinsic CreateLeadBias()
		{
			SmuVPulseBiasIntrinsic pb = new SmuVPulseBiasIntrinsic( Smu );
			pb.Source = this.GetPulseBase();
			pb.Compliance = this.GetCompliance();
			return pb;
		}

		public override SmuVListSweepIntrinsic Inspect()
		{
			// Each assignment inside the call stores the normalized value before it is checked, so
			// the state is updated even if a check throws; the power checks run last because they
			// read these stored fields.
			this.VerifyPulseBase( this.vs.PulseBase = this.GetPulseBase().Value );
			this.VerifyPulsePeaks( this.vs.Sources = this.SecureSources() );
			this.VerifyPulseCompliance( this.vs.Compliance = this.GetCompliance().Value );
			this.AssertPowerInRangeForPulseBase();
			this.AssertPowerInRangeForPulsePeak();
			return this;
		}

		/// <summary>
		/// The immediate voltage is the first list entry, adjusted to the resolution of the range
		/// chosen for it and the pulse base; the whole stored list is sent as the sweep list.
		/// </summary>
		public override ICommand[][] ToCommands()
		{
			double source = this.AdjustSource( SmuVListSweepIntrinsic.GetValue( this.SecureSources(), 0 ) );
			SourFuncTrigContOn sourFuncTrigContOn = new SourFuncTrigContOn();
			sourFuncTrigContOn.Channel = this.Smu.Channel;
			SourFuncModeVolt sourFuncModeVolt = new SourFuncModeVolt();
			sourFuncModeVolt.Channel = this.Smu.Channel;
			SourFuncShapPuls sourFuncShapPuls = new SourFuncShapPuls();
			sourFuncShapPuls.Channel = this.Smu.Channel;
			SourVoltRangAuto sourVoltRangAuto = new SourVoltRangAuto();
			sourVoltRangAuto.Channel = this.Smu.Channel;
			SourVoltRangAutoLlimMin sourVoltRangAutoLlimMin = new SourVoltRangAutoLlimMin();
			sourVoltRangAutoLlimMin.Channel = this.Smu.Channel;
			SourVoltImm sourVoltImm = new SourVoltImm();
			sourVoltImm.Channel = this.Smu.Channel;
			sourVoltImm.Source = source;
			SourVoltModeList sourVoltModeList = new SourVoltModeList();
			sourVoltModeList.Channel = this.Smu.Channel;
			SourListVolt sourListVolt = new SourListVolt();
			sourListVolt.Channel = this.Smu.Channel;
			sourListVolt.Sources = this.vs.Sources;
			SourSweRang sourSweRang = new SourSweRang();
			sourSweRang.Channel = this.Smu.Channel;
			sourSweRang.Mode = SweepRangingModes.BestFixed;
			SensCurrProt sensCurrProt = new SensCurrProt();
			sensCurrProt.Channel = this.Smu.Channel;
			sensCurrProt.Protection = this.vs.Compliance;
			ICommand[][] ret = new ICommand[4][];
			// Only the slot for this channel's frame is filled; the other three slots of the
			// result stay null.
			ret[this.Smu.Channel.FrameIndex] = new ICommand[]{ sourFuncTrigContOn, sourFuncShapPuls, sourVoltRangAuto, sourVoltRangAutoLlimMin, sourVoltImm, sourVoltModeList, sourListVolt, sourSweRang, sensCurrProt, sourFuncModeVolt };
			return ret;
		}

		public override ICommand[][] ToCommands( int outputIndex )
		{
			throw new NotSupportedException();
		}

		public override ICommand[][] ToCommands( int outputIndex, int outputOrder )
		{
			// Sends a single-point sweep whose start and stop are both the list entry at
			// outputIndex, so one step of the list is output on its own.
			double source = this.AdjustSource( SmuVListSweepIntrinsic.GetValue( this.SecureSources(), outputIndex ) );
			SourFuncTrigContOn sourFuncTrigContOn = new SourFuncTrigContOn();
			sourFuncTrigContOn.Channel = this.Smu.Channel;
			SourFuncModeVolt sourFuncModeVolt = new SourFuncModeVolt();
			sourFuncModeVolt.Channel = this.Smu.Channel;
			SourFuncShapPuls sourFuncShapPuls = new SourFuncShapPuls();
			sourFuncShapPuls.Channel = this.Smu.Channel;
			SourVoltRangAuto sourVoltRangAuto = new SourVoltRangAuto();
			sourVoltRangAuto.Channel = this.Smu.Channel;
			SourVoltRangAutoLlimMin sourVoltRangAutoLlimMin = new SourVoltRangAutoLlimMin();
			sourVoltRangAutoLlimMin.Channel = this.Smu.Channel;
			SourVoltImm sourVoltImm = new SourVoltImm();
			sourVoltImm.Channel = this.Smu.Channel;
			sourVoltImm.Source = source;
			SourVoltStar sourVoltStar = new SourVoltStar();
			sourVoltStar.Channel = this.Smu.Channel;
			sourVoltStar.Start = source;
			SourVoltStop sourVoltStop = new SourVoltStop();
			sourVoltStop.Channel = this.Smu.Channel;
			sourVoltStop.Stop = source;
			SourVoltPoin sourVoltPoin = new SourVoltPoin();
			sourVoltPoin.Channel = this.Smu.Channel;
			sourVoltPoin.Points = 1;
			SourVoltModeList sourVoltModeList = new SourVoltModeList();
			sourVoltModeList.Channel = this.Smu.Channel;
			SourSweSpac sourSweSpac = new SourSweSpac();
			sourSweSpac.Channel = this.Smu.Channel;
			sourSweSpac.Mode = SweepMode.LinearSingle;
			SourSweSta sourSweSta = new SourSweSta();
			sourSweSta.Channel = this.Smu.Channel;
			sourSweSta.Mode = SweepMode.LinearSingle;
			SourSweRang sourSweRang = new SourSweRang();
			sourSweRang.Channel = this.Smu.Channel;
			sourSweRang.Mode = SweepRangingModes.BestFixed;
			SensCurrProt sensCurrProt = new SensCurrProt();
			sensCurrProt.Channel = this.Smu.Channel;
			sensCurrProt.Protection = this.vs.Compliance;
			ICommand[][] ret = new ICommand[4][];
			ret[this.Smu.Channel.FrameIndex] = new ICommand[]{ sourFuncTrigContOn, sourFuncShapPuls, sourVoltRangAuto, sourVoltRangAutoLlimMin, sourVoltImm, sourVoltStar, sourVoltStop, sourVoltPoin, sourVoltModeList, sourSweSpac, sourSweSta, sourSweRang, sensCurrProt, sourFuncModeVolt };
			return ret;
		}
		#endregion

		#region protected accessors
		protected override SmuVsRanging GetRanging()
		{
			return this.vs.Ranging;
		}

		protected override void SetRanging( SmuVsRanging value )
		{
			// A null ranging falls back to auto ranging instead of being stored.
			this.vs.Ranging = value == null ? SmuVsRanging.VsAuto : value;
		}

		protected override SmuVsRangingSet GetRangings()
		{
			return this.Traits.VsRangings;
		}

		protected override QualifiedDoubleTable GetSources()
		{
			return this.CreateTable();
		}

		protected override void SetSources( QualifiedDoubleTable value )
		{
			// A null table resets the list to zeros as long as Default.Sources; otherwise only the
			// first column, value[0], is kept. Since the assignment follows VerifyPulsePeaks, a
			// peak out of range throws and leaves the stored list unchanged.
			if( value == null )
				this.vs.Sources = this.VerifyPulsePeaks( SmuVListSweepIntrinsic.Clone( this.SecureDefaultSources() ) );
			else
			{
				// The table depth, meaning the number of list points, must be from 1 to 10001
				// inclusive.
				if( value.Depth < 1 || value.Depth > 10001 )
					throw new ServiceInterface.IvListSweepPrimaryListLengthOutOfRangeException( value.Depth, 1, 10001 );
				this.vs.Sources = this.VerifyPulsePeaks( SmuVListSweepIntrinsic.Clone( value[0] ) );
			}
		}

		protected override IQualifiedDouble GetCompliance()
		{
			return this.Traits.CreateAutoRangingPulsedIsValue( this.vs.Compliance );
		}

		protected override void SetCompliance( IQualifiedDouble value )
		{
			// A null compliance becomes 0.1 before it is checked.
			this.vs.Compliance = this.VerifyPulseCompliance( value == null ? 0.1 : value.Value );
		}

		protected override IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp( this.Smu, this.vs.PowerCompliance );
		}

		protected override double GetComplianceLimit()
		{
			return this.Traits.GetMaxIPulsePeakForVCompliance( 0.0 );
		}

		protected override void SetPowerCompliance( IQualifiedDouble value )
		{
		}

		protected override int GetCount()
		{
			return this.vs.Sources.Length;
		}

		protected override SmuVsRanging GetRangingValue()
		{
			return this.vs.Ranging;
		}

		protected override double[] GetSourcesValue()
		{
			return this.vs.Sources;
		}

		protected override double GetComplianceValue()
		{
			return this.vs.Compliance;
		}

		protected override double GetPowerComplianceValue()
		{
			return this.vs.PowerCompliance;
		}
		#endregion

		#region operations
		private QualifiedDoubleTable CreateTable()
		{
			return new QualifiedDoubleTable( SmuVListSweepIntrinsic.Clone( this.SecureSources() ), this.GetSourceQualifier() );
		}

		private double GetMaxIsForSources()
		{
			double[] sources = this.SecureSources();
			double max = this.Traits.GetMaxIsFor( sources[0] );
			for( int i = 1; i < sources.Length; ++i )
				max = System.Math.Min( max, this.Traits.GetMaxIsFor( sources[i] ) );
			return max;
		}

		private SmuVsRange GetSourceRange()
		{
			// The range is picked for the larger of the list peak and the pulse base magnitude; if
			// the traits cannot give a range, it falls back to the auto-ranging range for
			// Traits.GetMaxVsFor(0.0).
			try { return this.Traits.GetVsRange( this.vs.Ranging, System.Math.Max( GetPeak( this.SecureSources() ), System.Math.Abs( this.vs.PulseBase ) ) ); }
			catch { return this.Traits.GetVsRange( SmuVsRanging.VsAuto, this.Traits.GetMaxVsFor( 0.0 ) ); }
		}

		private SmuVsRange GetSourceRange( double value )
		{
			try { return this.Traits.GetVsRange( this.vs.Ranging, System.Math.Max( System.Math.Abs( value ), System.Math.Abs( this.vs.PulseBase ) ) ); }
			catch { return this.Traits.GetVsRange( SmuVsRanging.VsAuto, this.Traits.GetMaxVsFor( 0.0 ) ); }
		}

		private IQualifiedDouble GetSourceQualifier()
		{
			// With auto ranging the qualifier carries no fixed resolution; otherwise it takes the
			// resolution of the range selected for the current peaks and pulse base.
			if( this.vs.Ranging is SmuVsAutoRanging )
				return this.Traits.CreateAutoRangingVsValue( 0.0 );
			return SetupIntrinsic.CreateQualifiedDouble( 0.0, this.GetSourceRange().Resolution );
		}

		private IQualifiedDouble GetPulseBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble( this.vs.PulseBase, this.GetSourceRange().Resolution );
		}

		private void SetPulseBase( IQualifiedDouble value )
		{
			this.vs.PulseBase = this.VerifyPulseBase( value == null ? 0.0 : value.Value );
		}

		private double AdjustSource( double target )
		{
			return SetupIntrinsic.CreateQualifiedDouble( target, this.GetSourceRange( target ).Resolution ).Value;
		}

		private double[] VerifyPulsePeaks( double[] values )
		{
			for( int i = 0; i < values.Length; ++i )
				this.VerifyPulsePeak( values[i] );
			return values;
		}

		private double VerifyPulseBase( double value )
		{
			double max = this.Traits.GetMaxVPulseBaseForICompliance( 0.0 );
			// The 1.0000001 factor allows a relative overshoot of 1e-7: with max 100, a value of
			// 100.000005 passes while 100.00002 throws, because the bound is 100.00001.
			if( System.Math.Abs( value ) > max * 1.0000001 )
				throw new Spa.Primitives.ServiceInterface.SmuVSrcOutOfRangeException( this.Traits.Qualifier.Name, max );
			return value;
		}

		private double VerifyPulsePeak( double value )
		{
			double max = this.Traits.GetMaxVPulsePeakForICompliance( 0.0 );
			if( System.Math.Abs( value ) > max * 1.0000001 )
				throw new Spa.Primitives.ServiceInterface.SmuVPulseOutOfRangeException( this.Traits.Qualifier.Name, -max, max );
			return value;
		}

		private double VerifyPulseCompliance( double value )
		{
			double max = this.Traits.GetMaxIComplianceForVPulsePeak( 0.0 );
			if( System.Math.Abs( value ) > max * 1.0000001 )
				throw new Spa.Primitives.ServiceInterface.SmuVPulsePeakICmpOutOfRangeException( this.Traits.Qualifier.Name, -max, max );
			return value;
		}

		private double[] SecureDefaultSources()
		{
			double[] values = new double[Default.Sources.Length];
			for( int i = 0; i < values.Length; ++i )
				values[i] = 0.0;
			return values;
		}

		/// <summary>
		/// Returns a new array filled element by element, so callers can change it without touching
		/// the stored list.
		/// </summary>
		private double[] SecureSources()
		{
			double[] values = new double[this.vs.Sources.Length];
			for( int i = 0; i < values.Length; ++i )
				values[i] = this.vs.Sources[i];
			return values;
		}

		private void AssertVPulsePolarityConsistency()
		{
		}

		private void AssertPowerInRangeForPulseBase()
		{
			// Any positive power compliance skips this check; only a zero or negative value leads
			// to the pulse base being checked against the compliance.
			if( this.vs.PowerCompliance > 0.0 )
				return;
			double max = this.Traits.GetMaxVPulseBaseForICompliance( this.vs.Compliance );
			if( System.Math.Abs( this.vs.PulseBase ) > max * 1.0000001 )
			{
				double Il = this.Traits.GetMaxIComplianceForVPulseBase( this.vs.PulseBase );
				throw new Spa.Primitives.ServiceInterface.SmuICmpOutOfPowerRangeException( this.Traits.Qualifier.Name, Il );
			}
		}

		private void AssertPowerInRangeForPulsePeak()
		{
			if( this.vs.PowerCompliance > 0.0 )
				return;
			// The allowed compliance is the smallest limit over all peaks: limits of 0.2 and 0.1
			// give 0.1, so a compliance of 0.15 throws. An empty list would make this index fail.
			double max = this.Traits.GetMaxIComplianceForVPulsePeak( this.vs.Sources[0] );
			for( int i = 1; i < this.vs.Sources.Length; ++i )
				max = System.Math.Min( max, this.Traits.GetMaxIComplianceForVPulsePeak( this.vs.Sources[i] ) );
			if( System.Math.Abs( this.vs.Compliance ) > max * 1.0000001 )
				throw new Spa.Primitives.ServiceInterface.SmuVPulsePeakICmpOutOfPowerRangeException( this.Traits.Qualifier.Name, -max, max );
		}
		#endregion

		#region internals
		/// <summary>
		/// Holds all sweep settings in one value so the copy constructor can take them in a single
		/// assignment.
		/// </summary>
		private struct VoltageSource
		{
			public SmuVsRanging Ranging;
			public double PulseBase;
			public double[] Sources;
			public double Compliance;
			public double PowerCompliance;
		};

		private VoltageSource vs;
		#endregion
	}
}
