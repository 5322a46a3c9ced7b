/*
 * Holds a sampling voltage bias for one SMU (ranging, a base level, a peak level and current
 * compliance) and turns it into one frame's list of DC source commands. The base is set as the
 * immediate level and the peak as the triggered level. The setters check the voltages against the
 * SMU's maximum source voltage and the compliance against its maximum current. Inspect stores the
 * qualified values and checks power at both levels.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SmuVSamplingBiasIntrinsic : SmuVBiasIntrinsic
	{
		public struct Default
		{
			public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
			public const double Base = 0.0;
			public const double Source = 0.0;
			public const double Compliance = 0.1;
		}

		public SmuVSamplingBiasIntrinsic()
			: this(new VirtualSmu())
		{
		}

		public SmuVSamplingBiasIntrinsic(Smu smu) 
			: base(smu)
		{
			vs.Ranging = Default.Ranging;
			vs.StepBase = Default.Base;
			vs.StepPeak = Default.Source;
			vs.Compliance = Default.Compliance;
		}

		/// <summary>
		/// Each value from the source bias goes through its checking setter, and a value that
		/// throws is replaced by its own default. The base always starts at 0.0.
		/// </summary>
		public SmuVSamplingBiasIntrinsic(SmuVBiasIntrinsic x)
			: base(x)
		{
			try
			{
				SetRanging(x.Ranging);
			}
			catch
			{
				vs.Ranging = Default.Ranging;
			}
			vs.StepBase = Default.Base;
			try
			{
				SetSource(x.Source);
			}
			catch
			{
				vs.StepPeak = Default.Source;
			}
			try
			{
				SetCompliance(x.Compliance);
			}
			catch
			{
				vs.Compliance = Default.Compliance;
			}
		}

		/// <summary>
		/// Assigning the struct copies all four fields, so the clone is independent.
		/// </summary>
		protected SmuVSamplingBiasIntrinsic(SmuVSamplingBiasIntrinsic x)
			: base(x)
		{
			vs = x.vs;
		}

		[System.Xml.Serialization.XmlIgnore]
		public IQualifiedDouble Base
		{
			get { return GetBase(); }
			set { SetBase(value); }
		}

		/// <summary>The sampling base level as a number, the form XmlSerializer keeps.</summary>
		public double BaseIO { get { return vs.StepBase; } set { vs.StepBase = value; } }

		public override object Clone()
		{
			return new SmuVSamplingBiasIntrinsic(this);
		}

		public override SmuVBiasIntrinsic Inspect()
		{
			// The qualified values are written back before each check. Power is then checked
			// separately for the base and for the peak, against the same compliance.
			VerifySource(vs.StepBase = GetBase().Value);
			VerifySource(vs.StepPeak = GetSource().Value);
			VerifyCompliance(vs.Compliance = GetCompliance().Value);
			AssertPowerInRange(vs.StepBase, vs.Compliance);
			AssertPowerInRange(vs.StepPeak, vs.Compliance);
			return this;
		}

		public override SmuVBiasIntrinsic CreateLeadBias()
		{
			// The lead bias is built from this object through the step bias conversion.
			return new SmuVStepBiasIntrinsic(this);
		}

		public override ICommand[][] ToCommands()
		{
			var setup = new SourFuncTrigContOn();
			var setan = new SourFuncModeVolt();
			var setpl = new SourFuncShapDC();
			var svrta = new SourVoltRangAuto();
			var svrtam = new SourVoltRangAutoLlimMin();
			var svsb = new SourVoltImm();
			svsb.Source = vs.StepBase;
			var svsp = new SourVoltTrig();
			svsp.Source = vs.StepPeak;
			var svsa = new SourVoltModeFix();
			var cpa = new SensCurrProt();
			cpa.Protection = vs.Compliance;
			setup.Channel = setan.Channel = setpl.Channel = svrta.Channel = svrtam.Channel = svsb.Channel = svsp.Channel = svsa.Channel = cpa.Channel = Smu.Channel;
			// The array has four frame slots, and only the slot for this SMU's frame is filled.
			var commands = new ICommand[4][];
			commands[Smu.Channel.FrameIndex] = new ICommand[] { setup, setpl, svrta, svrtam, svsb, svsp, svsa, cpa, setan };
			return commands;
		}

		protected override SmuVsRanging GetRanging()
		{
			return vs.Ranging;
		}

		protected override SmuVsRangingSet GetRangings()
		{
			return Smu.Traits.VsRangings;
		}

		protected override void SetRanging(SmuVsRanging value)
		{
			vs.Ranging = value;
		}

		protected override IQualifiedDouble GetSource()
		{
			return SetupIntrinsic.CreateQualifiedDouble(vs.StepPeak, GetSourceRange().Resolution);
		}

		protected override void SetSource(IQualifiedDouble value)
		{
			// A null value falls back to the default, and a value that fails the check throws
			// without changing the stored peak.
			vs.StepPeak = VerifySource(value == null ? Default.Source : value.Value);
		}

		protected override IQualifiedDouble GetCompliance()
		{
			return Smu.Traits.CreateAutoRangingIsValue(vs.Compliance);
		}

		protected override void SetCompliance(IQualifiedDouble value)
		{
			vs.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value);
		}
		/// <summary>
		/// The compliance limit is the traits' maximum current for an argument of 0.
		/// </summary>
		protected override double GetComplianceLimit()
		{
			return Smu.Traits.GetMaxIsFor(0);
		}

		private IQualifiedDouble GetBase()
		{
			return SetupIntrinsic.CreateQualifiedDouble(vs.StepBase, GetSourceRange().Resolution);
		}

		private void SetBase(IQualifiedDouble value)
		{
			vs.StepBase = VerifySource(value == null ? Default.Base : value.Value);
		}

		private SmuVsRange GetSourceRange()
		{
			try
			{
				// Uses the range for the larger magnitude of peak and base; for example, peak 3
				// and base -5 give 5. If the lookup throws, the code falls back to auto ranging at
				// the maximum voltage.
				return Smu.Traits.GetVsRange(vs.Ranging, Math.Max(Math.Abs(vs.StepPeak), Math.Abs(vs.StepBase)));
			}
			catch
			{
				return Smu.Traits.GetVsRange(SmuVsRanging.VsAuto, Smu.Traits.GetMaxVsFor(0));
			}
		}

		private struct VoltageSource
		{
			public SmuVsRanging Ranging;
			public double StepBase;
			public double StepPeak;
			public double Compliance;
		}

		VoltageSource vs;
	}
}
