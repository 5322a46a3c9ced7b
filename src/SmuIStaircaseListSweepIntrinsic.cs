/*
 * Holds a current-source list sweep's settings for one SMU in a private struct (ranging, source
 * list, voltage compliance, power compliance) and turns them into command arrays for that SMU's
 * frame. Constructors fill the struct with defaults or copy it from another sweep, falling back to
 * a default for each setting whose setter throws. Inspect re-reads every setting through the
 * secure and verify helpers, writes the result back, then checks the compliance against the
 * sources. The parameterless ToCommands emits the whole list, while the indexed overloads emit a
 * one-point sweep at a single list entry. NaN list entries are replaced by SecureSources before
 * any value is used.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuIStaircaseListSweepIntrinsic : SmuIListSweepIntrinsic
	{
		/// <summary>
		/// Creates the sweep with default settings on a virtual SMU, for XmlSerializer.
		/// </summary>
		public SmuIStaircaseListSweepIntrinsic() : this(new VirtualSmu())
		{
		}

		/// <summary>
		/// Starts with a list of zeros as long as Default.Sources, a compliance of 1 and a power
		/// compliance of 0.
		/// </summary>
		public SmuIStaircaseListSweepIntrinsic(Smu smu) : base(smu)
		{
			cs.Ranging = Default.Ranging;
			cs.Sources = new double[Default.Sources.Length];
			for (int i = 0; i<cs.Sources.Length; i++) cs.Sources[i] = 0;
			cs.Compliance = 1;
			cs.PowerCompliance = 0;
		}

		public SmuIStaircaseListSweepIntrinsic(SmuIListSweepIntrinsic x) : base(x)
		{
			// Each setting is tried on its own, so one rejected value from x resets only that
			// setting and the rest are still copied.
			try {SetRanging(x.RangingValue);} catch {cs.Ranging = Default.Ranging;}
			try {SetSources(x.Sources);} catch
			{
				cs.Sources = new double[Default.Sources.Length];
				for (int i = 0; i<cs.Sources.Length; i++)
					cs.Sources[i] = 0;
			}
			try {SetCompliance(x.Compliance);} catch {cs.Compliance = 1;}
			try {SetPowerCompliance(x.PowerCompliance);} catch {cs.PowerCompliance = 0;}
		}

		/// <summary>
		/// Copies the struct whole; the Sources array is a reference, so both objects share one
		/// array until either calls SetSources, which replaces it.
		/// </summary>
		protected SmuIStaircaseListSweepIntrinsic(SmuIStaircaseListSweepIntrinsic x) : base(x)
		{
			cs = x.cs;
		}

		public override Object Clone()
		{
			return new SmuIStaircaseListSweepIntrinsic(this);
		}


		/// <summary>
		/// Uses the first list entry, with NaN replaced, and rounds it to the resolution of the
		/// range chosen for that value.
		/// </summary>
		public override SmuIBiasIntrinsic CreateLeadBias()
		{
			SmuIStepBiasIntrinsic stepBias = new SmuIStepBiasIntrinsic(Smu);
			stepBias.Source = CreateSource(GetValue(SecureSources(), 0));
			stepBias.Compliance = GetCompliance();
			return stepBias;
		}


		/// <summary>
		/// Each secured value is stored in cs before it is verified, so a value that fails
		/// verification still stays stored when the exception leaves.
		/// </summary>
		public override SmuIListSweepIntrinsic Inspect()
		{
			VerifySources(cs.Sources = SecureSources());
			VerifyCompliance(cs.Compliance = GetCompliance().Value);
			VerifyCompliance(cs.PowerCompliance = GetPowerCompliance().Value);
			AssertPowerInRange();
			return this;
		}


		/// <summary>
		/// Only list entry 0 sets the immediate level; the full cs.Sources array goes out unrounded
		/// as the list.
		/// </summary>
		public override ICommand[][] ToCommands()
		{
			double target = AdjustSource(GetValue(SecureSources(), 0));
			SourFuncTrigContOn cmdSourFuncTrigContOn = new SourFuncTrigContOn();
			OutpHcapOff cmdOutpHcapOff = new OutpHcapOff();
			SourFuncModeCurr cmdSourFuncModeCurr = new SourFuncModeCurr();
			SourFuncShapDC cmdSourFuncShapDC = new SourFuncShapDC();
			SourCurrRangAuto cmdSourCurrRangAuto = new SourCurrRangAuto();
			SourCurrRangAutoLlimMin cmdSourCurrRangAutoLlimMin = new SourCurrRangAutoLlimMin();
			SourCurrImm cmdSourCurrImm = new SourCurrImm();
			cmdSourCurrImm.Source = target;
			SourCurrModeList cmdSourCurrModeList = new SourCurrModeList();
			SourListCurr cmdSourListCurr = new SourListCurr();
			cmdSourListCurr.Sources = cs.Sources;
			SourSweRang cmdSourSweRang = new SourSweRang();
			cmdSourSweRang.Mode = SweepRangingModes.AutoOnly;
			SensVoltProt cmdSensVoltProt = new SensVoltProt();
			cmdSensVoltProt.Protection = cs.Compliance;
			cmdSourFuncTrigContOn.Channel = cmdOutpHcapOff.Channel = cmdSourFuncModeCurr.Channel = cmdSourFuncShapDC.Channel = cmdSourCurrRangAuto.Channel = cmdSourCurrRangAutoLlimMin.Channel = cmdSourCurrImm.Channel = cmdSourCurrModeList.Channel = cmdSourListCurr.Channel = cmdSourSweRang.Channel = cmdSensVoltProt.Channel = Smu.Channel;
			// One slot per frame; only the SMU's FrameIndex slot is filled and the other three
			// stay null, so FrameIndex must be 0 to 3.
			ICommand[][] result = new ICommand[4][];
			// The array carries the commands in this order, not the order they were created in, so
			// OutpHcapOff and SourFuncModeCurr come last.
			result[Smu.Channel.FrameIndex] = new ICommand[]{cmdSourFuncTrigContOn, cmdSourFuncShapDC, cmdSourCurrRangAuto, cmdSourCurrRangAutoLlimMin, cmdSourCurrImm, cmdSourCurrModeList, cmdSourListCurr, cmdSourSweRang, cmdSensVoltProt, cmdOutpHcapOff, cmdSourFuncModeCurr};
			return result;
		}


		/// <summary>
		/// Start and stop both equal the rounded entry at outputIndex with one point, so the sweep
		/// holds that single level.
		/// </summary>
		public override ICommand[][] ToCommands(int outputIndex)
		{
			double target = AdjustSource(GetValue(SecureSources(), outputIndex));
			SourFuncTrigContOn cmdSourFuncTrigContOn = new SourFuncTrigContOn();
			OutpHcapOff cmdOutpHcapOff = new OutpHcapOff();
			SourFuncModeCurr cmdSourFuncModeCurr = new SourFuncModeCurr();
			SourFuncShapDC cmdSourFuncShapDC = new SourFuncShapDC();
			SourCurrRangAuto cmdSourCurrRangAuto = new SourCurrRangAuto();
			SourCurrRangAutoLlimMin cmdSourCurrRangAutoLlimMin = new SourCurrRangAutoLlimMin();
			SourCurrImm cmdSourCurrImm = new SourCurrImm();
			cmdSourCurrImm.Source = target;
			SourCurrStar cmdSourCurrStar = new SourCurrStar();
			cmdSourCurrStar.Start = target;
			SourCurrStop cmdSourCurrStop = new SourCurrStop();
			cmdSourCurrStop.Stop = target;
			SourCurrPoin cmdSourCurrPoin = new SourCurrPoin();
			cmdSourCurrPoin.Points = 1;
			SourCurrModeSwe cmdSourCurrModeSwe = new SourCurrModeSwe();
			SourSweSpac cmdSourSweSpac = new SourSweSpac();
			cmdSourSweSpac.Mode = SweepMode.LinearSingle;
			SourSweSta cmdSourSweSta = new SourSweSta();
			cmdSourSweSta.Mode = SweepMode.LinearSingle;
			SourSweRang cmdSourSweRang = new SourSweRang();
			cmdSourSweRang.Mode = SweepRangingModes.AutoOnly;
			SensVoltProt cmdSensVoltProt = new SensVoltProt();
			cmdSensVoltProt.Protection = cs.Compliance;
			cmdSourFuncTrigContOn.Channel = cmdOutpHcapOff.Channel = cmdSourFuncModeCurr.Channel = cmdSourFuncShapDC.Channel = cmdSourCurrRangAuto.Channel = cmdSourCurrRangAutoLlimMin.Channel = cmdSourCurrImm.Channel = cmdSourCurrStar.Channel = cmdSourCurrStop.Channel = cmdSourCurrPoin.Channel = cmdSourCurrModeSwe.Channel = cmdSourSweSpac.Channel = cmdSourSweSta.Channel = cmdSourSweRang.Channel = cmdSensVoltProt.Channel = Smu.Channel;
			ICommand[][] result = new ICommand[4][];
			result[Smu.Channel.FrameIndex] = new ICommand[]{cmdSourFuncTrigContOn, cmdSourFuncShapDC, cmdSourCurrRangAuto, cmdSourCurrRangAutoLlimMin, cmdSourCurrImm, cmdSourCurrStar, cmdSourCurrStop, cmdSourCurrPoin, cmdSourCurrModeSwe, cmdSourSweSpac, cmdSourSweSta, cmdSourSweRang, cmdSensVoltProt, cmdOutpHcapOff, cmdSourFuncModeCurr};
			return result;
		}


		/// <summary>
		/// Builds the same commands as the single-index overload.
		/// </summary>
		public override ICommand[][] ToCommands(int outputIndex, int outputOrder)
		{
			double target = AdjustSource(GetValue(SecureSources(), outputIndex));
			SourFuncTrigContOn cmdSourFuncTrigContOn = new SourFuncTrigContOn();
			OutpHcapOff cmdOutpHcapOff = new OutpHcapOff();
			SourFuncModeCurr cmdSourFuncModeCurr = new SourFuncModeCurr();
			SourFuncShapDC cmdSourFuncShapDC = new SourFuncShapDC();
			SourCurrRangAuto cmdSourCurrRangAuto = new SourCurrRangAuto();
			SourCurrRangAutoLlimMin cmdSourCurrRangAutoLlimMin = new SourCurrRangAutoLlimMin();
			SourCurrImm cmdSourCurrImm = new SourCurrImm();
			cmdSourCurrImm.Source = target;
			SourCurrStar cmdSourCurrStar = new SourCurrStar();
			cmdSourCurrStar.Start = target;
			SourCurrStop cmdSourCurrStop = new SourCurrStop();
			cmdSourCurrStop.Stop = target;
			SourCurrPoin cmdSourCurrPoin = new SourCurrPoin();
			cmdSourCurrPoin.Points = 1;
			SourCurrModeSwe cmdSourCurrModeSwe = new SourCurrModeSwe();
			SourSweSpac cmdSourSweSpac = new SourSweSpac();
			cmdSourSweSpac.Mode = SweepMode.LinearSingle;
			SourSweSta cmdSourSweSta = new SourSweSta();
			cmdSourSweSta.Mode = SweepMode.LinearSingle;
			SourSweRang cmdSourSweRang = new SourSweRang();
			cmdSourSweRang.Mode = SweepRangingModes.AutoOnly;
			SensVoltProt cmdSensVoltProt = new SensVoltProt();
			cmdSensVoltProt.Protection = cs.Compliance;
			cmdSourFuncTrigContOn.Channel = cmdOutpHcapOff.Channel = cmdSourFuncModeCurr.Channel = cmdSourFuncShapDC.Channel = cmdSourCurrRangAuto.Channel = cmdSourCurrRangAutoLlimMin.Channel = cmdSourCurrImm.Channel = cmdSourCurrStar.Channel = cmdSourCurrStop.Channel = cmdSourCurrPoin.Channel = cmdSourCurrModeSwe.Channel = cmdSourSweSpac.Channel = cmdSourSweSta.Channel = cmdSourSweRang.Channel = cmdSensVoltProt.Channel = Smu.Channel;
			ICommand[][] result = new ICommand[4][];
			result[Smu.Channel.FrameIndex] = new ICommand[]{cmdSourFuncTrigContOn, cmdSourFuncShapDC, cmdSourCurrRangAuto, cmdSourCurrRangAutoLlimMin, cmdSourCurrImm, cmdSourCurrStar, cmdSourCurrStop, cmdSourCurrPoin, cmdSourCurrModeSwe, cmdSourSweSpac, cmdSourSweSta, cmdSourSweRang, cmdSensVoltProt, cmdOutpHcapOff, cmdSourFuncModeCurr};
			return result;
		}


		//Ranging
		protected override SmuIsRanging GetRanging()
		{
			return cs.Ranging;
		}

		protected override void SetRanging(SmuIsRanging value)
		{
			// The object cast compares the reference itself, so a null ranging becomes auto
			// ranging.
			cs.Ranging = (object)value == null ? SmuIsRanging.IsAuto : value;
		}

		protected override SmuIsRangingSet GetRangings()
		{
			return Traits.IsRangings;
		}

		//Sources
		protected override QualifiedDoubleTable GetSources()
		{
			return CreateTable();
		}

		/// <summary>
		/// A null table resets the list to default-length zeros; otherwise Depth must be 1 to 10001
		/// and only value[0] is copied and verified.
		/// </summary>
		protected override void SetSources(QualifiedDoubleTable value)
		{
			if ((object)value == null)
			{
				cs.Sources = VerifySources(Clone(SecureDefaultSources())); 
				return;
			}
			int length = value.Depth;
			if (length<1 || length>10001)
				throw new IvListSweepPrimaryListLengthOutOfRangeException(length, 1, 10001);
			cs.Sources = VerifySources(Clone(value[0]));
		}

		//Compliance
		protected override IQualifiedDouble GetCompliance()
		{
			// The stored compliance is returned wrapped as an auto-ranging voltage value.
			return Traits.CreateAutoRangingVsValue(cs.Compliance);
		}

		protected override void SetCompliance(IQualifiedDouble value)
		{
			cs.Compliance = VerifyCompliance((object)value == null ? 1 : value.Value);
		}

		//PowerCompliance
		protected override IQualifiedDouble GetPowerCompliance()
		{
			return CreatePwrCmp(Smu, cs.PowerCompliance);
		}

		protected override double GetComplianceLimit()
		{
			// The limit is the maximum voltage the traits give for a zero current.
			return Traits.GetMaxVsFor(0);
		}

		/// <summary>
		/// Because the body is empty, cs.PowerCompliance changes only through the constructors and
		/// Inspect.
		/// </summary>
		protected override void SetPowerCompliance(IQualifiedDouble value)
		{
			// NOT supported. Use Compliance instead
		}


		//Count
		protected override int GetCount()
		{
			// Counts raw entries, NaN included.
			return cs.Sources.Length;
		}


		 /// <summary>
		 /// These raw getters skip the secure and verify steps, so NaN entries and unchecked values
		 /// come back as stored.
		 /// </summary>
		 protected override SmuIsRanging GetRangingValue()
		 {
			 return cs.Ranging;
		 }

		 protected override double[] GetSourcesValue()
		 {
			 return cs.Sources;
		 }

		 protected override double GetComplianceValue()
		 {
			 return cs.Compliance;
		 }

		 protected override double GetPowerComplianceValue()
		 {
			 return cs.PowerCompliance;
		 }




		/// <summary>
		/// A value type, so assigning it copies all four fields at once.
		/// </summary>
		struct CurrentSource
		{
			public SmuIsRanging Ranging;
			public double[] Sources;
			public double Compliance;
			public double PowerCompliance;
		}

		private CurrentSource cs;

		#region Primitive-by-limit Fetaures
		private QualifiedDoubleTable CreateTable()
		{
			return new QualifiedDoubleTable(Clone(SecureSources()), GetSourceQualifier());
		}

		/// <summary>
		/// Takes the smallest allowed voltage over all entries; for sources {a, b} the result is
		/// Math.Min(GetMaxVsFor(a), GetMaxVsFor(b)). An empty list throws IndexOutOfRangeException
		/// at sources[0].
		/// </summary>
		private double GetMaxVsForSources() //In volt
		{
			double[] sources = SecureSources();
			double v = Traits.GetMaxVsFor(sources[0]);
			for (int i = 1; i < sources.Length; i++)
				v = Math.Min(v, Traits.GetMaxVsFor(sources[i]));
			return v;
		}

		/// <summary>
		/// Picks the range from the list's peak under the current ranging; any exception falls back
		/// to the auto range for the largest current at zero voltage.
		/// </summary>
		private SmuIsRange GetSourceRange()
		{
			try
			{
				return Traits.GetIsRange(cs.Ranging, GetPeak(SecureSources()));
			}
			catch {}
			return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
		}

		/// <summary>
		/// Same fallback as above, but the range is picked for one target value.
		/// </summary>
		private SmuIsRange GetSourceRange(double target)
		{
			try
			{
				return Traits.GetIsRange(cs.Ranging, target);
			}
			catch {}
			return Traits.GetIsRange(SmuIsRanging.IsAuto, Traits.GetMaxIsFor(0));
		}

		/// <summary>
		/// Auto ranging gives an auto-ranging qualifier; a fixed ranging gives a qualifier carrying
		/// the source range's resolution.
		/// </summary>
		private IQualifiedDouble GetSourceQualifier()
		{
			return cs.Ranging is SmuIsAutoRanging
				? (IQualifiedDouble)Traits.CreateAutoRangingIsValue(0)
				: (IQualifiedDouble)CreateQualifiedDouble(0, GetSourceRange().Resolution);
		}

		private IQualifiedDouble CreateSource(double value)
		{
			return CreateQualifiedDouble(value, GetSourceRange(value).Resolution);
		}

		/// <summary>
		/// Returns the target after rounding it to the resolution of its own range.
		/// </summary>
		private double AdjustSource(double target)
		{
			return CreateSource(target).Value;
		}

		private double[] VerifySources(double[] values)
		{
			for (int i = 0; i < values.Length; i++)
				VerifySource(values[i]);
			return values;
		}

		/// <summary>
		/// The limit is GetMaxIsFor(0) whatever the value, with a relative slack of 1e-7: if d is
		/// 0.1, values up to 0.10000001 in magnitude pass.
		/// </summary>
		private double VerifySource(double value)
		{
			double d = Traits.GetMaxIsFor(0);
			if (Math.Abs(value) > 1.0000001 * d)
				throw new SmuISrcOutOfRangeException(Traits.Qualifier.Name, d);
			else
				return value;
		}

		/// <summary>
		/// Same slack as VerifySource, checked against the largest voltage at zero current.
		/// </summary>
		private double VerifyCompliance(double value)
		{
			double d = Traits.GetMaxVsFor(0);
			if (Math.Abs(value) > 1.0000001 * d)
				throw new SmuVCmpOutOfRangeException(Traits.Qualifier.Name, d);
			else
				return value;
		}

		private double[] SecureDefaultSources()
		{
			double[] nu = new double[Default.Sources.Length];
			for (int i = 0; i < nu.Length; i++)
				nu[i] = 0;
			return nu;
		}

		private double[] SecureSources()
		{
			return SecureSources(cs.Sources, 0);
		}

		/// <summary>
		/// Returns a new array on every call, so callers may change it freely; a NaN entry becomes
		/// AbsMin(GetMaxIsFor(0), fallback), and fallback is 0 for every call shown.
		/// </summary>
		private double[] SecureSources(double[] value, double fallback)
		{
			double[] nu = new double[value.Length];
			for (int i = 0; i < nu.Length; i++)
				nu[i] = SecureSource(value[i], fallback);
			return nu;
		}

		private double SecureSource(double value, double fallback)
		{
			return double.IsNaN(value) ? AbsMin(Traits.GetMaxIsFor(0), fallback) : value;
		}

		/// <summary>
		/// A positive power compliance skips the check; otherwise the voltage compliance must fit
		/// the smallest voltage limit over all list entries, with the same 1e-7 slack.
		/// </summary>
		private void AssertPowerInRange()
		{
			if (cs.PowerCompliance > 0)
				return;
			double v = GetMaxVsForSources();
			if (Math.Abs(cs.Compliance) > 1.0000001*v)
				throw new SmuVCmpOutOfPowerRangeException(Traits.Qualifier.Name, v);
		}
		#endregion
	}
}
