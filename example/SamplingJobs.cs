/*
 * Runs time-domain sampling on two SMUs and prints the sampled rows. A multi-channel bias holds
 * both SMUs, a sampling setup is associated with that bias, and a monitor is associated with the
 * sampling. All three add their data descriptors to one shared set, from which each later selects
 * its own share: the monitor's reader gives the measured columns, while the sampling and bias
 * generators give the index and source columns. The bias, sampling and monitor are set up in that
 * order, then one internal trigger starts the run.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	public static partial class Program
	{
		#region Sampling
		/// <summary>
		/// Time-domain sampling on two SMUs: SMU1 forces a voltage (base v0, peak v), its current
		/// is measured; SMU2 forces a current (base i0, peak i), its voltage is measured. Values:
		/// interval, count, hold, basehold, stepping (Sequential|Simultaneous), monitors (how many
		/// of the two SMUs are monitored).
		/// </summary>
		private static void RunSampling()
		{
			SmuDescriptor smu1 = session.Configuration.Map.GetSmuDescriptor(0);
			SmuDescriptor smu2 = session.Configuration.Map.GetSmuDescriptor(1);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			SmuIvBiasSetup vBias = (SmuIvBiasSetup)bias.Sequence.Add(smu1);
			SmuIvBiasSetup iBias = (SmuIvBiasSetup)bias.Sequence.Add(smu2);
			vBias.SourceMode = vBias.VBias.SourceMode;
			iBias.SourceMode = iBias.IBias.SourceMode;

			SmuSamplingSetup sampling = new SmuSamplingSetup(session.Context);
			sampling.Interval = new FullScaleQualifiedDouble(Number("interval", 0.002));
			sampling.Count = new IntegralQualifiedDouble(Count("count", 5));
			sampling.HoldTime = new FullScaleQualifiedDouble(Number("hold", 0.01));
			sampling.BaseHoldTime = new FullScaleQualifiedDouble(Number("basehold", 0.005));
			sampling.BiasRetention = Switch.On;
			sampling.PostOutput = PostSamplingOutput.SourceValue;
			sampling.IndexName = "Index";
			sampling.Associate(bias);
			// Only the exact, case-sensitive text "Sequential" selects sequential stepping; any
			// other value falls back to Simultaneous.
			sampling.Stepping = Text("stepping", "Simultaneous") == "Sequential" ? SamplingStepMode.Sequential : SamplingStepMode.Simultaneous;
			vBias.Bias.Base = new FullScaleQualifiedDouble(Number("v0", 0.1));
			vBias.Bias.Source = new FullScaleQualifiedDouble(Number("v", 0.5));
			// Compliances are fixed here rather than read from the command line: 0.1 for the
			// voltage source and 10 for the current source.
			vBias.Bias.Compliance = new FullScaleQualifiedDouble(0.1);
			iBias.Bias.Base = new FullScaleQualifiedDouble(Number("i0", 2E-6));
			iBias.Bias.Source = new FullScaleQualifiedDouble(Number("i", 1E-4));
			iBias.Bias.Compliance = new FullScaleQualifiedDouble(10);

			IvtSamplingMonitorSetup monitor = new IvtSamplingMonitorSetup(session.Context);
			// monitors=0 monitors neither SMU, 1 monitors only SMU1's current, and 2 or more adds
			// SMU2's voltage; this sets how many measured columns each row holds.
			int monitors = Count("monitors", 2);
			if (monitors > 0) ((SmuIvMonitorSetup)monitor.Sequence.Add(smu1)).Effective = SmuIvMonitorSetup.SetupSwitch.IMonitor;
			if (monitors > 1) ((SmuIvMonitorSetup)monitor.Sequence.Add(smu2)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
			monitor.Associate(sampling);

			DatumDescriptorSet data = new DatumDescriptorSet();
			sampling.CollectData(data);
			monitor.CollectTimeStampData(data);
			bias.CollectData(data);

			bias.SetUp();
			sampling.SetUp();
			DataFmtIEEE754Reader reader = (DataFmtIEEE754Reader)monitor.SelectData(data);
			monitor.SetUp();
			monitor.ApplyTriggerForSampling();
			bias.ApplyTriggerForSampling(sampling);
			// The index and source columns are produced by generators on the host, one value per
			// Generate call, rather than read from the instrument.
			ChannelDataGeneratorSet index = (ChannelDataGeneratorSet)sampling.SelectData(data);
			ChannelDataGeneratorSet sources = (ChannelDataGeneratorSet)bias.SelectData(data);
			Console.WriteLine("sampling: interval " + Show(sampling.Interval) + " s, count " + Show(sampling.Count) + ", hold " + Show(sampling.HoldTime) + " s, base hold " + Show(sampling.BaseHoldTime) + " s, " + sampling.Stepping + ", bias retention " + sampling.BiasRetention + ", post output " + sampling.PostOutput + ", duration " + Show(sampling.Duration) + " s");
			new InternalTrigger(session.Context).Trigger(true, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());

			// The header lists the index column, then the measured columns, then the source
			// columns, matching the order of each printed row.
			Console.Write("columns: " + index[0].DatumDscr.Name);
			for (int c = 0; c < reader.DatumDscrs.Count; c++) Console.Write(" " + reader.DatumDscrs[c].Name);
			for (int c = 0; c < sources.Count; c++) Console.Write(" " + sources[c].DatumDscr.Name);
			Console.WriteLine();
			IQualifiedDouble[] row = new IQualifiedDouble[reader.DatumDscrs.Count];
			// Each successful read fills one row and prompts one Generate call per generator,
			// keeping index and sources in step with it; a negative result ends the loop.
			while (reader.Read(5000, row, 0) >= 0)
			{
				Console.Write("  " + Show(index[0].Generate()));
				foreach (IQualifiedDouble value in row) Console.Write(" " + Show(value));
				for (int c = 0; c < sources.Count; c++) Console.Write(" " + Show(sources[c].Generate()));
				Console.WriteLine();
			}
		}
		#endregion
	}
}
