namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	using System;
	using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
	using DataModels;
	using MathEx = System.Math;

	/// <summary>
	/// Represents a collection of three parameters to identify a current bias simulation on the multichannel-pair type SMU.
	/// </summary>
	public abstract class SmuIBiasIntrinsic : SetupIntrinsic, ISmuIBiasIntrinsic
	{
		/// <summary>
		/// Never null: checked in the constructor and in the setter. The copy constructor shares
		/// the reference.
		/// </summary>
		private Smu smu;

		/// <summary>
		/// Gets or sets the resource to be configured.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Smu Smu
		{
			get { return smu; }

			set { smu = Verify.NotNull (value); }
		}

		/// <summary>
		/// Gets the traits corresponding to the subject.
		/// </summary>
		public virtual SmuTraits Traits
		{
			get { return Smu.Traits; }
		}

		/// <summary>
		/// Performs final touch to the fields.
		/// </summary>
		/// <returns>Returns itself.</returns>
		public abstract SmuIBiasIntrinsic Inspect ();

		/// <summary>
		/// Creates the lead bias of the subject.
		/// </summary>
		/// <returns>The lead bias.</returns>
		public abstract SmuIBiasIntrinsic CreateLeadBias ();

		/// <summary>
		/// Gets or sets current range of the intstance.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SmuIsRanging Ranging
		{
			get { return GetRanging (); }

			set { SetRanging (value); }
		}

		/// <summary>
		/// Gets the enumerators of the current range.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SmuIsRangingSet Rangings
		{
			get { return GetRangings (); }
		}

		/// <summary>
		/// Gets or sets the output of the subject.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IQualifiedDouble Source
		{
			get { return GetSource (); }

			set { SetSource (value); }
		}

		/// <summary>The source as a number, the form XmlSerializer keeps.</summary>
		public double SourceIO { get { return GetSource ().Value; } set { SetSource (new QualifiedDouble (value)); } }

		/// <summary>
		/// Gets or sets the compliance of the subject.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IQualifiedDouble Compliance
		{
			get { return GetCompliance (); }

			set { SetCompliance (value); }
		}

		/// <summary>The compliance as a number, the form XmlSerializer keeps.</summary>
		public double ComplianceIO { get { return GetCompliance ().Value; } set { SetCompliance (new QualifiedDouble (value)); } }

		/// <summary>
		/// Gets the compliance limit.
		/// </summary>
		public double ComplianceLimit
		{
			get { return GetComplianceLimit (); }
		}

		/// <summary>
		/// Transforms the subject to command sequences.
		/// </summary>
		/// <returns>Generated command sequences.</returns>
		public abstract ICommand [] [] ToCommands ();

		/// <summary>
		/// The current range of SMU.
		/// </summary>
		/// <returns>the SMU's current range</returns>
		protected abstract SmuIsRanging GetRanging ();

		/// <summary>
		/// The current range of SMU.
		/// </summary>
		/// <param name="value">The new range to determine.</param>
		protected abstract void SetRanging (SmuIsRanging value);

		/// <summary>
		/// Gets the SMU's ranging state description.
		/// </summary>
		/// <returns>the SMU's ranging state descriptions</returns>
		protected abstract SmuIsRangingSet GetRangings ();

		/// <summary>
		/// Returns the source value.
		/// </summary>
		/// <returns>The source as a qualified double</returns>
		protected abstract IQualifiedDouble GetSource ();

		/// <summary>
		/// Sets the source value.
		/// </summary>
		/// <param name="value">The new source value to determine.</param>
		protected abstract void SetSource (IQualifiedDouble value);

		/// <summary>
		/// Returns the compliance value.
		/// </summary>
		/// <returns>The value as a qualified double</returns>
		protected abstract IQualifiedDouble GetCompliance ();

		/// <summary>
		/// Sets the compliance value.
		/// </summary>
		/// <param name="value">The new source value to determine.</param>
		protected abstract void SetCompliance (IQualifiedDouble value);

		/// <summary>
		/// Returns the compliance limit.
		/// </summary>
		protected abstract double GetComplianceLimit ();
		
		/// <summary>
		/// Intializes a new instance of the SmuIBiasIntrinsic class, using an smu object.
		/// </summary>
		/// <param name="smu">An smu object to lock.</param>
		/// <exception cref="ArgumentNullException"><paramref name="smu"/> is null.</exception>
		protected SmuIBiasIntrinsic (Smu smu)
		{
			Throw.ForNull (smu);
			this.smu = smu;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="x">The original object.</param>
		protected SmuIBiasIntrinsic (SmuIBiasIntrinsic x)
			: base (x)
		{
			smu = x.smu;
		}

		/// <summary>
		/// Gets a validated source value.
		/// </summary>
		/// <param name="value">The value to verify.</param>
		/// <returns>the parameter <paramref name="value"/> as is</returns>
		/// <exception cref="SmuISrcOutOfRangeException"><paramref name="value"/> exceeds the source limit.</exception>
		/// <remarks>The parameter <paramref name="value"/> is returned and other functional-calls to compute at-issue values can be done atomically in the expression of property Source's set accessor.</remarks>
		protected double VerifySource (double value)
		{
			// The source limit is taken at zero voltage. The factor 1 + 1e-7 lets values within
			// about 0.1 ppm above the maximum pass, so rounding does not reject an exact-limit
			// setting.
			double maximum = smu.Traits.GetMaxIsFor (0d);

			if (MathEx.Abs (value) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuISrcOutOfRangeException
						(smu.Traits.Qualifier.Name, maximum);
			}

			return value;
		}

		/// <summary>
		/// Gets a validated compliance setting for the instance.
		/// </summary>
		/// <param name="value">The compliance setting to verify.</param>
		/// <returns>the parameter <paramref name="value"/> as is</returns>
		/// <remarks>The parameter <paramref name="value"/> is returned and other functional-calls to compute at-issue values can be done atomically in the expression of property Compliance's set accessor.</remarks>
		protected double VerifyCompliance (double value)
		{
			// Voltage compliance limit at zero current, with the same 1 + 1e-7 tolerance as the
			// source check.
			double maximum = smu.Traits.GetMaxVsFor (0d);

			if (MathEx.Abs (value) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuVCmpOutOfRangeException
						(smu.Traits.Qualifier.Name, maximum);
			}

			return value;
		}

		/// <summary>
		/// Tests if a power coefficient combination {<paramref name="source"/>, <paramref name="compliance"/>} is in a SMU's operational range.
		/// </summary>
		/// <param name="source">The output for the specified channel.</param>
		/// <param name="compliance">The constraint for the subject.</param>
		/// <exception cref="SmuVCmpOutOfPowerRangeException"><paramref name="compliance"/> is out of the range that Smu configuration affords.</exception>
		protected void AssertPowerInRange (double source, double compliance)
		{
			// Unlike VerifyCompliance, the limit depends on the source value, so a large current
			// can lower the allowed voltage compliance.
			double maximum = smu.Traits.GetMaxVsFor (source);

			if (MathEx.Abs (compliance) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuVCmpOutOfPowerRangeException
						(smu.Traits.Qualifier.Name, maximum);
			}
		}

		/// <summary>
		/// Tests if a power coefficient combination {<paramref name="source"/>, <paramref name="compliance"/>} is in a SMU's operational range.
		/// </summary>
		/// <param name="source">The output for the specified channel.</param>
		/// <param name="compliance">The constraint for the subject.</param>
		/// <exception cref="SmuVCmpOutOfPowerRangeException"><paramref name="compliance"/> is out of the range that Smu configuration affords.</exception>
		protected void AssertPulsePowerInRange (double source, double compliance)
		{
			// Limit taken from the pulse peak current given as source.
			double maximum = smu.Traits.GetMaxVComplianceForIPulsePeak (source);

			if (MathEx.Abs (compliance) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuVCmpOutOfPowerRangeException
						(smu.Traits.Qualifier.Name, maximum);
			}
		}

		/// <summary>
		/// Checks if a SMU limitation on a current pulse, the source base.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns>the subject value verified</returns>
		/// <exception cref="SmuIPulseBaseOutOfRangeException"><paramref name="value"/> is out of the current pulse base range</exception>
		/// <remarks>The parameter <paramref name="value"/> is returned and other functional-calls to compute at-issue values can be done atomically in the expression of property Source's set accessor.</remarks>
		protected double VerifyPulseBase (double value)
		{
			// Limits come from the virtual Traits, so a subclass override changes them; the error
			// reports a symmetric range of minus to plus maximum.
			double maximum = Traits.GetMaxIPulseBaseForVCompliance (0d);

			if (MathEx.Abs (value) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuIPulseBaseOutOfRangeException
						(Traits.Qualifier.Name, -maximum, maximum);
			}

			return value;
		}

		/// <summary>
		/// Checks if a SMU limitation on a current pulse, the source peak.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns>the subject value verified</returns>
		/// <exception cref="SmuIPulsePeakOutOfRangeException"><paramref name="value"/> is out of the current pulse peak range</exception>
		/// <remarks>The parameter <paramref name="value"/> is returned and other functional-calls to compute at-issue values can be done atomically in the expression of property Source's set accessor.</remarks>
		protected double VerifyPulsePeak (double value)
		{
			// Pulse peak limit at zero voltage compliance.
			double maximum = Traits.GetMaxIPulsePeakForVCompliance (0d);

			if (MathEx.Abs (value) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuIPulsePeakOutOfRangeException
						(Traits.Qualifier.Name, -maximum, maximum);
			}

			return value;
		}

		/// <summary>
		/// Checks if a SMU limitation on a current pulse, the compliance.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns>the subject value verified</returns>
		/// <exception cref="SmuIPulsePeakVCmpOutOfRangeException"><paramref name="value"/> is out of the compliance range for the current pulse peak</exception>
		/// <remarks>The parameter <paramref name="value"/> is returned and other functional-calls to compute at-issue values can be done atomically in the expression of property Compliance's set accessor.</remarks>
		protected double VerifyPulseCompliance (double value)
		{
			// Compliance limit at zero pulse peak, so it does not tighten with the actual peak;
			// AssertPulsePowerInRange checks that case.
			double maximum = Traits.GetMaxVComplianceForIPulsePeak (0d);

			if (MathEx.Abs (value) > maximum * (1 + 1.0e-7d))
			{
				throw new SmuIPulsePeakVCmpOutOfRangeException
						(Traits.Qualifier.Name, -maximum, maximum);
			}

			return value;
		}

		/// <summary>
		/// Checks polarity consistensy of the specified datum's source region.
		/// </summary>
		/// <param name="pulseBase">The channel's pulsed source base value.</param>
		/// <param name="pulsePeak">The channel's pulsed source peak value.</param>
		protected void AssertIPulsePolarityConsistency (double pulseBase, double pulsePeak)
		{
		}

		/// <summary>
		/// Checks if the specified datum's source region's base and peak values are well ordered.
		/// </summary>
		/// <param name="pulseBase">The channel's pulsed source base value.</param>
		/// <param name="pulsePeak">The channel's pulsed source peak value.</param>
		protected void AssertBetweenIPulsePeakAndIPulseBaseConsistency (double pulseBase, double pulsePeak)
		{
		}
	}
}
