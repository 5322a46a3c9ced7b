/*
 * Models a current-source list sweep on one SMU channel and keeps its ranging, source list,
 * voltage compliance and power compliance together in one struct. Constructors fill that struct
 * from fixed defaults, from any list sweep (falling back per field when a value is rejected), or
 * by copying another instance. The overridden getters and setters expose that state to the base
 * class, with validation against the channel's traits. Inspect re-validates the state and writes
 * normalized values back, and the ToCommands overloads turn it into per-frame command arrays for
 * the SMU's channel. NaN list entries are tolerated in storage and replaced through SecureSource
 * whenever the list is read for output.
 */
using System;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuIMultiChannelListSweepIntrinsic : SmuIListSweepIntrinsic
	{
		/// <summary>
		/// Value type, so assigning it copies each field, but Sources is an array reference that
		/// both copies then share.
		/// </summary>
		struct CurrentSource
		{
			public SmuIsRanging		Ranging;    // Ranging type for the sources
			/// <summary>
			/// Source currents in list order; entries may be NaN until SecureSources substitutes a
			/// value for them.
			/// </summary>
			public double[]			Sources;
			/// <summary>
			/// Voltage compliance, emitted as SensVoltProt protection and checked against the
			/// traits' maximum voltage at zero current.
			/// </summary>
			public double			Compliance;
			/// <summary>
			/// When this is greater than zero, AssertPowerInRange skips its check; zero or less
			/// enables it.
			/// </summary>
			public double			PowerCompliance;
		}

		// instance variables
		private CurrentSource cs;

		/// <summary>
		/// Creates the sweep with default settings on a virtual SMU, for XmlSerializer.
		/// </summary>
		public SmuIMultiChannelListSweepIntrinsic() : this(new VirtualSmu())
		{
		}

		/// <summary>
		/// Starts with default ranging, a zero-filled list as long as Default.Sources, 1.0
		/// compliance and 0.0 power compliance.
		/// </summary>
		public SmuIMultiChannelListSweepIntrinsic(Smu smu) : base(smu)
		{
			cs.Ranging = Default.Ranging;
			cs.Sources = new double[Default.Sources.Length];
			for (int i=0; i<cs.Sources.Length; i++)
				cs.Sources[i] = 0;
			cs.Compliance = 1.0;
			cs.PowerCompliance = 0.0;
		}

		/// <summary>
		/// Each field is converted on its own, so a rejected value only resets that field to the
		/// same default the Smu constructor uses; SetSources enforces the 1 to 10001 depth rule
		/// here.
		/// </summary>
		public SmuIMultiChannelListSweepIntrinsic(SmuIListSweepIntrinsic x) : base(x)
		{
			try { SetRanging(x.RangingValue); } catch { cs.Ranging = Default.Ranging; }
			try { SetSources(x.Sources); } catch 
				{ 
					cs.Sources = new double[Default.Sources.Length];
					for (int i=0; i<cs.Sources.Length; i++)
						cs.Sources[i] = 0;
				}
			try { cs.Compliance = this.VerifyCompliance(x.ComplianceValue); } catch { cs.Compliance = 1.0; }
			try { cs.PowerCompliance = this.VerifyCompliance(x.PowerComplianceValue); } catch { cs.PowerCompliance = 0.0; }
		}

		protected SmuIMultiChannelListSweepIntrinsic(SmuIMultiChannelListSweepIntrinsic x) : base(x)
		{
			// The struct copy shares the Sources array with x; the shown setters and Inspect
			// replace the array instead of writing into it.
			this.cs = x.cs;
		}

		public override object Clone()
		{
			return new SmuIMultiChannelListSweepIntrinsic(this);
		}

		/// <summary>
		/// The bias level is the first secured list entry, qualified with the resolution of the
		/// range chosen for that value.
		/// </summary>
		public override SmuIBiasIntrinsic CreateLeadBias()
		{
			SmuIStepBiasIntrinsic bias = new SmuIStepBiasIntrinsic(this.Smu);
			bias.Source = this.CreateSource(GetValue(this.SecureSources(), 0));
			bias.Compliance = GetCompliance();
			return bias;
		}

		/// <summary>
		/// Each assignment happens inside the argument, before verification, so a value that then
		/// fails verification is already stored when the exception leaves.
		/// </summary>
		public override SmuIListSweepIntrinsic Inspect()
		{
			this.VerifySources(this.cs.Sources = this.SecureSources());
			this.VerifyCompliance(this.cs.Compliance = GetCompliance().Value);
			this.VerifyCompliance(this.cs.PowerCompliance = GetPowerCompliance().Value);
			this.AssertPowerInRange();
			return this;
		}

		/// <summary>
		/// Emits the whole secured list through SourListCurr, while the immediate level is the
		/// first entry adjusted to its range resolution.
		/// </summary>
		public override ICommand[][] ToCommands()
		{
			double source = this.AdjustSource(GetValue(this.SecureSources(), 0));

#region source declarations
			SourFuncTrigContOn				src_sour_func_trig_cont_on = 
				new SourFuncTrigContOn();
			OutpHcapOff						src_outp_hcap_off = 
				new OutpHcapOff();
			SourFuncModeCurr				src_sour_func_mode_curr =
				new SourFuncModeCurr();

			SourFuncShapDC					src_sour_func_shap_dc =
				new SourFuncShapDC();
			SourCurrRangAuto				src_sour_curr_rang_auto =
				new SourCurrRangAuto();
			SourCurrRangAutoLlimMin			src_sour_curr_rang_auto_llim_min =
				new SourCurrRangAutoLlimMin();
			SourCurrImm						src_sour_curr_imm =
				new SourCurrImm();
			src_sour_curr_imm.Source			= source;
		
			SourCurrModeList				src_sour_curr_mode_list =
				new SourCurrModeList();
		
			SourListCurr					src_sour_list_curr = 
				new SourListCurr();
			src_sour_list_curr.Sources			= this.SecureSources();
		
			SourSweRang						src_sour_swe_rang =
				new SourSweRang();
			src_sour_swe_rang.Mode				= 
				SweepRangingModes.Single;
		
			SensVoltProt					src_sens_volt_prot =
				new SensVoltProt();
			src_sens_volt_prot.Protection		= this.cs.Compliance;
#endregion source declarations

#region channel initializations
			src_sour_func_trig_cont_on.Channel		= 
				src_outp_hcap_off.Channel			= 
				src_sour_func_mode_curr.Channel		=
				src_sour_func_shap_dc.Channel		=
				src_sour_curr_rang_auto.Channel		= 
				src_sour_curr_rang_auto_llim_min.Channel =
				src_sour_curr_imm.Channel			=
				src_sour_curr_mode_list.Channel		=
				src_sour_list_curr.Channel			=
				src_sour_swe_rang.Channel			=
				src_sens_volt_prot.Channel			= this.Smu.Channel;
#endregion channel initializations

#region command group
			// One slot per frame; only the slot at the channel's FrameIndex is filled, the rest
			// stay null.
			ICommand[][] commands = new ICommand[4][];
			// Group order differs from declaration order: the HCAP-off and current-mode commands
			// come last.
			commands[this.Smu.Channel.FrameIndex] = new ICommand[] 
				{
					src_sour_func_trig_cont_on,
					src_sour_func_shap_dc,
					src_sour_curr_rang_auto,
					src_sour_curr_rang_auto_llim_min,
					src_sour_curr_imm,
					src_sour_curr_mode_list,
					src_sour_list_curr,
					src_sour_swe_rang,
					src_sens_volt_prot,
					src_outp_hcap_off,
					src_sour_func_mode_curr
				};
			return commands;
#endregion command group
		}

		/// <summary>
		/// Instead of the list, programs a one-point linear sweep whose start and stop both equal
		/// the entry at outputIndex, so the channel holds that single value.
		/// </summary>
		public override ICommand[][] ToCommands(int outputIndex)
		{
			double source = this.AdjustSource(GetValue(this.SecureSources(), outputIndex));

#region source declarations
			SourFuncTrigContOn				src_sour_func_trig_cont_on = 
				new SourFuncTrigContOn();
			OutpHcapOff						src_outp_hcap_off = 
				new OutpHcapOff();
			SourFuncModeCurr				src_sour_func_mode_curr =
				new SourFuncModeCurr();

			SourFuncShapDC					src_sour_func_shap_dc =
				new SourFuncShapDC();
			SourCurrRangAuto				src_sour_curr_rang_auto =
				new SourCurrRangAuto();
			SourCurrRangAutoLlimMin			src_sour_curr_rang_auto_llim_min =
				new SourCurrRangAutoLlimMin();
			SourCurrImm						src_sour_curr_imm =
				new SourCurrImm();
			src_sour_curr_imm.Source			= 
				source;

			SourCurrStar					src_sour_curr_star =
				new SourCurrStar();
			src_sour_curr_star.Start			= source;
		
			SourCurrStop					src_sour_curr_stop =
				new SourCurrStop();
			src_sour_curr_stop.Stop				= source;

			SourCurrPoin					src_sour_curr_poin =
				new SourCurrPoin();
			src_sour_curr_poin.Points			= 1;

			SourCurrModeList				src_sour_curr_mode_list =
				new SourCurrModeList();
		
			SourSweSpac						src_sour_swe_spac =
				new SourSweSpac();
			src_sour_swe_spac.Mode				= 
				SweepMode.LinearSingle;

			SourSweSta						src_sour_swe_sta =
				new SourSweSta();
			src_sour_swe_sta.Mode				= 
				SweepMode.LinearSingle;
		
			SourSweRang						src_sour_swe_rang =
				new SourSweRang();
			src_sour_swe_rang.Mode				= 
				SweepRangingModes.Single;
		
			SensVoltProt					src_sens_volt_prot =
				new SensVoltProt();
			src_sens_volt_prot.Protection		= this.cs.Compliance;
#endregion source declarations

#region channel initializations
			src_sour_func_trig_cont_on.Channel		= 
				src_outp_hcap_off.Channel			= 
				src_sour_func_mode_curr.Channel		=
				src_sour_func_shap_dc.Channel		=
				src_sour_curr_rang_auto.Channel		= 
				src_sour_curr_rang_auto_llim_min.Channel =
				src_sour_curr_imm.Channel			=
				src_sour_curr_star.Channel			=
				src_sour_curr_stop.Channel			=
				src_sour_curr_poin.Channel			= 
				src_sour_curr_mode_list.Channel		= 
				src_sour_swe_spac.Channel			=
				src_sour_swe_sta.Channel			= 
				src_sour_swe_rang.Channel			= 
				src_sens_volt_prot.Channel			= this.Smu.Channel;
#endregion channel initializations

#region command group
			ICommand[][] commands = new ICommand[4][];
			commands[this.Smu.Channel.FrameIndex] = new ICommand[] 
					{
						src_sour_func_trig_cont_on,
						src_sour_func_shap_dc,
						src_sour_curr_rang_auto,
						src_sour_curr_rang_auto_llim_min,
						src_sour_curr_imm,
						src_sour_curr_star,
						src_sour_curr_stop,
						src_sour_curr_poin,
						src_sour_curr_mode_list,
						src_sour_swe_spac,
						src_sour_swe_sta,
						src_sour_swe_rang,
						src_sens_volt_prot,
						src_outp_hcap_off,
						src_sour_func_mode_curr
					};
			return commands;
#endregion command group
		}

		/// <summary>
		/// Builds the same command group as the single-index overload; outputOrder does not change
		/// any command.
		/// </summary>
		public override ICommand[][] ToCommands(int outputIndex, int outputOrder)
		{
			double source = this.AdjustSource(GetValue(this.SecureSources(), outputIndex));

#region source declarations
			SourFuncTrigContOn				src_sour_func_trig_cont_on = 
				new SourFuncTrigContOn();
			OutpHcapOff						src_outp_hcap_off = 
				new OutpHcapOff();
			SourFuncModeCurr				src_sour_func_mode_curr =
				new SourFuncModeCurr();

			SourFuncShapDC					src_sour_func_shap_dc =
				new SourFuncShapDC();
			SourCurrRangAuto				src_sour_curr_rang_auto =
				new SourCurrRangAuto();
			SourCurrRangAutoLlimMin			src_sour_curr_rang_auto_llim_min =
				new SourCurrRangAutoLlimMin();
			SourCurrImm						src_sour_curr_imm =
				new SourCurrImm();
			src_sour_curr_imm.Source			= 
				source;

			SourCurrStar					src_sour_curr_star =
				new SourCurrStar();
			src_sour_curr_star.Start			= source;
		
			SourCurrStop					src_sour_curr_stop =
				new SourCurrStop();
			src_sour_curr_stop.Stop				= source;

			SourCurrPoin					src_sour_curr_poin =
				new SourCurrPoin();
			src_sour_curr_poin.Points			= 1;

			SourCurrModeList				src_sour_curr_mode_list =
				new SourCurrModeList();
		
			SourSweSpac						src_sour_swe_spac =
				new SourSweSpac();
			src_sour_swe_spac.Mode				= 
				SweepMode.LinearSingle;

			SourSweSta						src_sour_swe_sta =
				new SourSweSta();
			src_sour_swe_sta.Mode				= 
				SweepMode.LinearSingle;
		
			SourSweRang						src_sour_swe_rang =
				new SourSweRang();
			src_sour_swe_rang.Mode				= 
				SweepRangingModes.Single;
		
			SensVoltProt					src_sens_volt_prot =
				new SensVoltProt();
			src_sens_volt_prot.Protection		= this.cs.Compliance;
#endregion source declarations

#region channel initializations
			src_sour_func_trig_cont_on.Channel		= 
				src_outp_hcap_off.Channel			= 
				src_sour_func_mode_curr.Channel		=
				src_sour_func_shap_dc.Channel		=
				src_sour_curr_rang_auto.Channel		= 
				src_sour_curr_rang_auto_llim_min.Channel =
				src_sour_curr_imm.Channel			=
				src_sour_curr_star.Channel			=
				src_sour_curr_stop.Channel			=
				src_sour_curr_poin.Channel			= 
				src_sour_curr_mode_list.Channel		= 
				src_sour_swe_spac.Channel			=
				src_sour_swe_sta.Channel			= 
				src_sour_swe_rang.Channel			= 
				src_sens_volt_prot.Channel			= this.Smu.Channel;
#endregion channel initializations

#region command group
			ICommand[][] commands = new ICommand[4][];
			commands[this.Smu.Channel.FrameIndex] = new ICommand[] 
					{
						src_sour_func_trig_cont_on,
						src_sour_func_shap_dc,
						src_sour_curr_rang_auto,
						src_sour_curr_rang_auto_llim_min,
						src_sour_curr_imm,
						src_sour_curr_star,
						src_sour_curr_stop,
						src_sour_curr_poin,
						src_sour_curr_mode_list,
						src_sour_swe_spac,
						src_sour_swe_sta,
						src_sour_swe_rang,
						src_sens_volt_prot,
						src_outp_hcap_off,
						src_sour_func_mode_curr
					};
			return commands;
#endregion command group
		}

		protected override SmuIsRanging GetRanging()
		{
			return this.cs.Ranging;
		}

		protected override void SetRanging(SmuIsRanging value)
		{
			// Null selects auto ranging.
			this.cs.Ranging = (value == null) ? SmuIsRanging.IsAuto : value;
		}

		protected override SmuIsRangingSet GetRangings()
		{
			return this.Traits.IsRangings;
		}

		protected override QualifiedDoubleTable GetSources()
		{
			// The table is built from the secured list, so callers never see NaN entries.
			return this.CreateTable();
		}

		protected override void SetSources(QualifiedDoubleTable value)
		{
			if (value == null)
				this.cs.Sources = this.VerifySources(Clone(this.SecureDefaultSources()));
			else
			{
				// Depth 0 or 10002 throws; any depth from 1 to 10001 passes, and only the row
				// value[0] is stored.
				if (value.Depth < 1 || value.Depth > 10001)
					throw new IvListSweepPrimaryListLengthOutOfRangeException(value.Depth, 1, 10001);

				this.cs.Sources = this.VerifySources(Clone(value[0]));
			}
		}

		protected override IQualifiedDouble GetCompliance()
		{
			// With power compliance off, the value is qualified by the auto-ranging voltage
			// traits; otherwise it gets a plain qualifier with 0.0 resolution.
			if (SetupIntrinsic.IsPwrCmpOff(this.PowerComplianceValue))
				return this.Traits.CreateAutoRangingVsValue(this.cs.Compliance);

			return SetupIntrinsic.CreateQualifiedDouble(this.cs.Compliance, 0.0, false);
		}

		protected override void SetCompliance(IQualifiedDouble value)
		{
			// Null keeps the current compliance but still runs it through verification.
			this.cs.Compliance = this.VerifyCompliance((value == null) ? this.cs.Compliance : value.Value);
		}

		protected override double GetComplianceLimit()
		{
			// The limit is the maximum voltage at zero current, the same bound VerifyCompliance
			// uses.
			return this.Traits.GetMaxVsFor(0.0);
		}

		protected override IQualifiedDouble GetPowerCompliance()
		{
			return SetupIntrinsic.CreatePwrCmp(this.Smu, this.PowerComplianceValue);
		}

		protected override void SetPowerCompliance(IQualifiedDouble value)
		{
		}

		protected override int GetCount()
		{
			// The count equals the number of list entries.
			return this.cs.Sources.Length;
		}

		protected override SmuIsRanging GetRangingValue()
		{
			return this.cs.Ranging;
		}

		protected override double[] GetSourcesValue()
		{
			return this.cs.Sources;
		}

		protected override double GetComplianceValue()
		{
			return this.cs.Compliance;
		}

		protected override double GetPowerComplianceValue()
		{
			return this.cs.PowerCompliance;
		}

		QualifiedDoubleTable CreateTable()
		{
			return new QualifiedDoubleTable(Clone(this.SecureSources()), this.GetSourceQualifier());
		}

		/// <summary>
		/// Yields the smallest maximum voltage over all entries; for example, per-entry limits of
		/// 100 and 20 give 20. Reads index 0 directly, so the list must have at least one entry.
		/// </summary>
		double GetMaxVsForSources()
		{
			double[] sources = this.SecureSources();
			double vs = this.Traits.GetMaxVsFor(sources[0]);

			for (int i=1; i<sources.Length; i++)
				vs = Math.Min(vs, this.Traits.GetMaxVsFor(sources[i]));

			return vs;
		}

		SmuIsRange GetSourceRange()
		{
			// The range follows the ranging mode and the peak of the secured list; any exception
			// falls back to the auto range for the maximum current at zero voltage.
			try { return this.Traits.GetIsRange(this.cs.Ranging, GetPeak(this.SecureSources())); } 
				catch { return this.Traits.GetIsRange(SmuIsRanging.IsAuto, this.Traits.GetMaxIsFor(0.0)); }
		}

		SmuIsRange GetSourceRange(double target)
		{
			// Same fallback as the parameterless overload, but the range is chosen for one target
			// value instead of the list peak.
			try { return this.Traits.GetIsRange(this.cs.Ranging, target); } 
				catch { return this.Traits.GetIsRange(SmuIsRanging.IsAuto, this.Traits.GetMaxIsFor(0.0)); }
		}

		IQualifiedDouble GetSourceQualifier()
		{
			// Auto ranging gets an auto-ranging qualifier; a fixed range uses that range's
			// resolution.
			if (this.cs.Ranging is SmuIsAutoRanging)
				return this.Traits.CreateAutoRangingIsValue(0.0);
			else
				return SetupIntrinsic.CreateQualifiedDouble(0.0, this.GetSourceRange().Resolution);
		}

		IQualifiedDouble CreateSource(double value)
		{
			// The resolution comes from the range picked for this particular value, so values in
			// the same list can get different resolutions.
			return SetupIntrinsic.CreateQualifiedDouble(value, this.GetSourceRange(value).Resolution);
		}

		double AdjustSource(double target)
		{
			// Returns the Value of the qualified double built with that resolution; all three
			// ToCommands overloads use this for their immediate level.
			return this.CreateSource(target).Value;
		}

		double[] VerifySources(double[] values)
		{
			// Throws on the first out-of-range entry and otherwise returns the same array it was
			// given.
			for (int i=0; i<values.Length; i++)
				VerifySource(values[i]);

			return values;
		}

		double VerifySource(double value)
		{
			double maxIs = this.Traits.GetMaxIsFor(0.0);
			// Allows a relative overshoot of 1e-7; with maxIs 0.1, 0.10000001 passes.
			// Math.Abs(NaN) compares false, so NaN passes too.
			if (Math.Abs(value) > maxIs * (1.0+1e-7))
				throw new SmuISrcOutOfRangeException(this.Traits.Qualifier.Name, maxIs);

			return value;
		}

		double VerifyCompliance(double value)
		{
			double maxVs = this.Traits.GetMaxVsFor(0.0);
			// Uses the same 1e-7 relative tolerance as VerifySource; a NaN compliance also passes.
			if (Math.Abs(value) > maxVs * (1.0+1e-7))
				throw new SmuVCmpOutOfRangeException(this.Traits.Qualifier.Name, maxVs);
			
			return value;
		}

		double[] SecureDefaultSources()
		{
			double[] sources = new double[Default.Sources.Length];

			for (int i=0; i<sources.Length; i++)
				sources[i] = this.SecureSource(Double.NaN, 0.0);

			return sources;
		}

		double[] SecureSources()
		{
			return this.SecureSources(this.cs.Sources, 0.0);
		}

		double[] SecureSources(double[] value, double fallback)
		{
			// Fills a new array and leaves the input unchanged; a null input throws on
			// value.Length.
			double[] result = new double[value.Length];
			for (int i=0; i<result.Length; i++)
				result[i] = this.SecureSource(value[i], fallback);

			return result;
		}

		double SecureSource(double value, double fallback)
		{
			// Only NaN is replaced; infinities and other values pass through unchanged.
			return (Double.IsNaN(value)) ? SetupIntrinsic.AbsMin(this.Traits.GetMaxIsFor(0.0), fallback) : value;
		}

		void AssertPowerInRange()
		{
			// The check runs only when power compliance is zero or negative.
			if (this.cs.PowerCompliance > 0.0)
				return;

			double vsMax = this.GetMaxVsForSources();
			// Compliance must not exceed the tightest per-entry voltage limit, with the same 1e-7
			// tolerance as the other checks.
			if (Math.Abs(this.cs.Compliance) > vsMax * (1.0+1e-7))
				throw new SmuVCmpOutOfPowerRangeException(this.Traits.Qualifier.Name, vsMax);
		}
	}
}
