namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Qd = DataModels.IQualifiedDouble;
	using SmuVsRange = Intrinsics.SmuVsRange;
	using SmuVsRanging = Intrinsics.SmuVsRanging;
	using SmuVsRangingSet = Intrinsics.SmuVsRangingSet;
	using SourFuncModeVolt = Intrinsics.SourFuncModeVolt;
	using SourFuncShapPuls = Intrinsics.SourFuncShapPuls;
	using SourFuncTrigContOn = Intrinsics.SourFuncTrigContOn;
	using SourVoltImm = Intrinsics.SourVoltImm;
	using SourVoltModeFix = Intrinsics.SourVoltModeFix;
	using SourVoltRangAuto = Intrinsics.SourVoltRangAuto;
	using SourVoltRangAutoLlimMin = Intrinsics.SourVoltRangAutoLlimMin;
	using SourVoltTrig = Intrinsics.SourVoltTrig;

	/// <summary>
	/// Represents VSU Pulse Bias output setup for the single channel SMU used in
	/// most MUX (multiple unit) measurement.
	/// </summary>
	public class SmuVPulseBiasIntrinsic : SmuVBiasIntrinsic, ISmuVPulseIntrinsic
	{
		/// <summary><see cref="PulsedVoltage" /></summary>
		struct PulsedVoltage
		{
			/// <summary>
			/// Ranging, base, peak and compliance are held together so the copy constructor can
			/// copy them in one assignment.
			/// </summary>
			public SmuVsRanging Ranging;
			public double PulseBase;
			public double PulsePeak;
			public double Compliance;
		}

		/// <summary>Default value of <see cref="SmuVPulseBiasIntrinsic" /></summary>
		public struct Default
		{
			/// <summary>Pulse base voltage</summary>
			public const double PulseBase = 0.0;
			/// <summary>Pulse peak voltage</summary>
			public const double PulsePeak = 0.0;
			/// <summary>Pulse compliance current (in A)</summary>
			public const double Compliance = 100.0E-3;
			/// <summary>Ranging type</summary>
			public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
		}

		/// <summary>Private member used in this instance</summary>
		PulsedVoltage pv;

		/// <summary>Initializes an instance with a virtual SMU</summary>
		public SmuVPulseBiasIntrinsic()
			: this(new VirtualSmu())
		{
		}

		/// <summary>Initializes an instance associated with the specified SMU</summary>
		/// <param name="smu">SMU with which this instance is associated with</param>
		public SmuVPulseBiasIntrinsic(Smu smu)
			: base(smu)
		{
			// Base and peak both default to 0 V, so a fresh setup pulses from zero to zero until a
			// peak is set.
			this.pv.Ranging = Default.Ranging;
			this.pv.PulseBase = Default.PulseBase;
			this.pv.PulsePeak = Default.PulsePeak;
			this.pv.Compliance = Default.Compliance;
		}

		/// <summary>Converts <see cref="SmuVBiasIntrinsic" /> object into this type</summary>
		/// <param name="x">Base instance</param>
		public SmuVPulseBiasIntrinsic(SmuVBiasIntrinsic x) : base(x)
		{
			// Each setting converts on its own; a value this pulse setup rejects falls back to its
			// default without aborting the conversion.
			try
			{
				this.SetRanging(x.Ranging);
			}
			catch
			{
				this.pv.Ranging = Default.Ranging;
			}
			// A plain bias has no base level, so the pulse starts from the default base and the
			// old bias level becomes the peak.
			this.pv.PulseBase = Default.PulseBase;
			try
			{
				this.SetSource(x.Source);
			}
			catch
			{
				this.pv.PulsePeak = Default.PulsePeak;
			}
			try
			{
				this.SetCompliance(x.Compliance);
			}
			catch
			{
				this.pv.Compliance = Default.Compliance;
			}
		}


		/// <summary>Copy constructor</summary>
		/// <param name="x">Base object</param>
		protected SmuVPulseBiasIntrinsic(SmuVPulseBiasIntrinsic x)
			: base(x)
		{
			// The struct holds only value-type fields, so this assignment leaves the copy
			// independent of the source.
			this.pv = x.pv;
		}

		// properties:
		#region SmuVPulseBiasIntrinsic Members

		/// <summary>Traits of the SMU for pulsed output</summary>
		[System.Xml.Serialization.XmlIgnore]
		public override SmuTraits Traits
		{
			get
			{
				// A new wrapper is built on each read, so pulsed limits replace the plain bias
				// limits wherever Traits is used here.
				return new PulsedSmuTraits(base.Traits);
			}
		}

		/// <summary><see cref="DataModels.IQualifiedDouble" /> for pulse base voltage</summary>
		[System.Xml.Serialization.XmlIgnore]
		public Qd PulseBase
		{
			get
			{
				return this.GetPulseBase();
			}
			set
			{
				this.SetPulseBase(value);
			}
		}

		/// <summary>The pulse base voltage as a number, the form XmlSerializer keeps.</summary>
		public double PulseBaseIO { get { return this.pv.PulseBase; } set { this.pv.PulseBase = value; } }

		#endregion

		// methods:
		#region SmuVPulseBiasIntrinsic Members

		/// <summary>Performs deep-copy of this instance</summary>
		/// <returns>Copied instance typed as object</returns>
		public override object Clone()
		{
			return new SmuVPulseBiasIntrinsic(this);
		}

		/// <summary>Checks the current properties and changes itas well as the child models</summary>
		/// <returns>This instance</returns>
		public override SmuVBiasIntrinsic Inspect()
		{
			// Each value is rounded to the current range resolution and stored before it is
			// verified, so the model keeps the value the instrument would use.
			VerifyPulseBase(this.pv.PulseBase = this.GetPulseBase().Value);
			VerifyPulsePeak(this.pv.PulsePeak = this.GetSource().Value);
			VerifyPulseCompliance(this.pv.Compliance = this.GetCompliance().Value);
			// Power is checked at both the base and the peak level because the output sits at each
			// of them in turn.
			AssertPulsePowerInRange(this.pv.PulseBase, this.pv.Compliance);
			AssertPulsePowerInRange(this.pv.PulsePeak, this.pv.Compliance);
			return this;
		}

		/// <summary>Creates lead source as a <see cref="SmuVBiasIntrinsic" /> object</summary>
		/// <returns>Lead source</returns>
		public override SmuVBiasIntrinsic CreateLeadBias()
		{
			// The lead bias is a steady step bias built from this setup and held at the pulse
			// base, the level the output rests at between pulses.
			SmuVStepBiasIntrinsic lead = new SmuVStepBiasIntrinsic(this);
			lead.Source = this.PulseBase;
			return lead;
		}

		#endregion

		// methods (overrides):
		/// <summary>Builds the commands set in order to perform measurements</summary>
		/// <returns>Command sets required for measurement</returns>
		public override Intrinsics.ICommand[][] ToCommands()
		{
			// Only the pulse swing is checked against compliance; a 1 V base with a 3 V peak gives
			// a delta of 2 V.
			double delta = Math.Abs(this.pv.PulsePeak - this.pv.PulseBase);
			SetupIntrinsic.AssertICmpKeepingLowerLimit(delta, this.pv.Compliance);

			SourFuncTrigContOn func0 = new SourFuncTrigContOn();
			SourFuncModeVolt func1 = new SourFuncModeVolt();
			SourFuncShapPuls func2 = new SourFuncShapPuls();
			SourVoltRangAuto range0 = new SourVoltRangAuto();
			SourVoltRangAutoLlimMin range1 = new SourVoltRangAutoLlimMin();
			SourVoltImm outvlt0 = new SourVoltImm(); outvlt0.Source = this.pv.PulseBase;
			SourVoltTrig outvlt1 = new SourVoltTrig(); outvlt1.Source = this.pv.PulsePeak;
			SourVoltModeFix outvlt2 = new SourVoltModeFix();
			Intrinsics.SensCurrProt prot = new Intrinsics.SensCurrProt(); prot.Protection = this.pv.Compliance;

			// Every command targets the same SMU channel, so none of them can address a different
			// output.
			func0.Channel = func1.Channel = func2.Channel = range0.Channel = range1.Channel = outvlt0.Channel = outvlt1.Channel = outvlt2.Channel = prot.Channel = this.Smu.Channel;
			// Only the first command set is filled; the three null sets carry no trigger output
			// and no sweep.
			return new Intrinsics.ICommand[][] {
				new Intrinsics.ICommand[] {
					func0,				// SOUR<CH>:FUNC:TRIG:CONT ON
					func2,				// SOUR<CH>:FUNC:SHAP PULS
					range0,				// SOUR<CH>:VOLT:RANG:AUTO 1
					range1,				// SOUR<CH>:VOLT:RANG:AUTO:LLIM:MIN
					outvlt0,			// SOUR<CH>:VOLT
					outvlt1,			// SOUR<CH>:VOLT:TRIG
					outvlt2,			// SOUR<CH>:VOLT:MODE FIX
					prot,				// SENS<CH>:CURR:PROT
					func1 				// FUNC:MODE VOLT
				}, null, null, null }; // No trigger output, No sweep
		}

		/// <summary>Gets the range of the SMU for source</summary>
		/// <returns>Ranging type of the SMU used as source</returns>
		protected override SmuVsRanging GetRanging() { return this.pv.Ranging; }
		/// <summary>Sets the range for the SMU</summary>
		/// <param name="value">Ranging type of the SMU used as source</param>
		protected override void SetRanging(SmuVsRanging value)
		{
			this.pv.Ranging = value;
		}
		/// <summary>Gets the ranging set of the SMU</summary>
		/// <returns>Ranging set of the SMU as deisplay form</returns>
		protected override SmuVsRangingSet GetRangings() { return this.Traits.VsRangings; }

		/// <summary>Gets pulse peak voltage</summary>
		/// <returns>Pulse peak voltage</returns>
		protected override Qd GetSource()
		{
			// The peak is quantized to the range chosen for the larger of |peak| and |base|, so
			// both share one resolution.
			return SetupIntrinsic.CreateQualifiedDouble(this.pv.PulsePeak, this.GetSourceRange().Resolution);
		}
		/// <summary>Sets pulse peak voltage</summary>
		/// <param name="value">Pulse peak voltage</param>
		protected override void SetSource(Qd value)
		{
			// A null value resets the peak to its default instead of leaving the previous peak.
			this.pv.PulsePeak = VerifyPulsePeak(value == null? Default.PulsePeak: value.Value);
		}

		/// <summary>Gets maximum current allowed while measuring</summary>
		/// <returns>Maximum current</returns>
		protected override Qd GetCompliance()
		{
			return this.Traits.CreateAutoRangingPulsedIsValue(this.pv.Compliance);
		}

		/// <summary>Sets maximum current allowed while measuring</summary>
		/// <param name="value">Maximum current</param>
		protected override void SetCompliance(Qd value)
		{
			this.pv.Compliance = VerifyPulseCompliance(value == null? Default.Compliance: value.Value);
		}

		/// <summary>Gets current limit on the specified voltage</summary>
		/// <returns>Current limit</returns>
		protected override double GetComplianceLimit()
		{
			// The limit is the pulsed peak current at 0 V and does not vary with the programmed
			// voltages.
			return Traits.GetMaxIPulsePeakForVCompliance(0.0);
		}

		// non-public methods:
		/// <summary>Gets pulse base voltage as <see cref="DataModels.IQualifiedDouble" /></summary>
		/// <returns>Pulse base voltage</returns>
		Qd GetPulseBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble(this.pv.PulseBase, this.GetSourceRange().Resolution);
		}

		/// <summary>Sets pulse base voltage</summary>
		/// <param name="value">Pulse base voltage</param>
		void SetPulseBase(Qd value)
		{
			this.pv.PulseBase = VerifyPulseBase(value == null? Default.PulseBase: value.Value);
		}

		/// <summary>Gets current source range</summary>
		/// <returns>Source range</returns>
		SmuVsRange GetSourceRange()
		{
			try
			{
				// The range must cover the larger magnitude; a base of -5 V with a peak of 2 V
				// needs a range for 5 V.
				return this.Traits.GetVsRange(this.pv.Ranging,
					Math.Max(Math.Abs(this.pv.PulsePeak), Math.Abs(this.pv.PulseBase)));
			}
			catch
			{
				// When no range fits the current values, auto ranging for the SMU maximum at 0 A
				// is used so getters still return a value.
				return this.Traits.GetVsRange(SmuVsRanging.VsAuto, this.Smu.Traits.GetMaxVsFor(0.0));
			}
		}
	}
}
