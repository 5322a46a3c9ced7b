using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using ChannelDataGeneratorSet = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGeneratorSet;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	public static partial class Program
	{
		#region Staircase sweep
		/// <summary>
		/// A staircase sweep on SMU1: source=V|I from start to stop in points points (scale=LINEAR|LOG10,
		/// locus=SINGLE|DOUBLE) with compliance; ratio and/or offset add a synchronous sweep of SMU2;
		/// second=V|I adds a secondary sweep of SMU2 (sstart, sstep, scount, scompliance); hold and delay
		/// time it. Prints the source series and the measured table, then a read past the end.
		/// </summary>
		private static void RunSweep()
		{
			IvSweepSourceSetup source = BuildSweep(session.Context);
			SmuPrimarySweepSetup primary = source.Primary.Sweep;
			Console.WriteLine(primary.DatumName + ": " + primary.Locus + " " + primary.Scale + " " + Show(primary.Start) + " to " + Show(primary.Stop) + ", " + primary.StepCount.Value + " step(s), " + primary.SampleCount + " sample(s), compliance " + Show(primary.Compliance)
				+ (primary.Synchronous.Enabled ? "; synchronous " + primary.Synchronous.DatumName + " = " + Show(primary.Synchronous.Offset) + " + " + Show(primary.Synchronous.Ratio) + " x " + primary.DatumName : "")
				+ (source.Secondary.Sweep.Enabled ? "; secondary " + source.Secondary.Sweep.DatumName + " " + Show(source.Secondary.Sweep.Start) + " to " + Show(source.Secondary.Sweep.Stop) + " in " + source.Secondary.Sweep.Count + " step(s)" : ""));
			DataFmtIEEE754Reader reader;
			MeasureStaircaseSweep(session.Context, source, new SmuIvPulseSetup(session.Context, primary.SmuDscr), Number("hold", 0), Number("delay", 0), out reader);
			Console.WriteLine("read past the end: " + reader.Read(5000, new IQualifiedDouble[reader.DatumDscrs.Count], 0));
		}

		/// <summary>
		/// Builds the source setup of the sweep from the values given on the command line.
		/// </summary>
		private static IvSweepSourceSetup BuildSweep(SetupContext context)
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			SmuDescriptor other = smus[1 % smus.Count];
			bool voltage = Text("source", "V").ToUpperInvariant() == "V";
			IvSweepSourceSetup source = BuildStaircaseSweep(context, smus[0], other, voltage, Number("start", voltage ? 0 : 1E-4), Number("stop", voltage ? 1 : 1E-3), Count("points", 5), Text("scale", "LINEAR"), Text("locus", "SINGLE"), Number("compliance", voltage ? 0.01 : 5));
			SmuPrimarySweepSetup primary = source.Primary.Sweep;
			if (Text("ratio", null) != null || Text("offset", null) != null)
			{
				primary.Synchronous.SmuDscr = other;
				primary.Synchronous.Enabled = true;
				primary.Synchronous.Ratio = new QualifiedDouble(Number("ratio", 1));
				primary.Synchronous.Offset = new QualifiedDouble(Number("offset", 0));
				primary.Synchronous.Compliance = new QualifiedDouble(Number("synccompliance", voltage ? 0.01 : 5));
			}
			string second = Text("second", null);
			if (second != null)
			{
				bool secondVoltage = second.ToUpperInvariant() == "V";
				source.Secondary.Effective = secondVoltage ? SecondaryIvSweepSetup.SetupSwitch.VSweep : SecondaryIvSweepSetup.SetupSwitch.ISweep;
				SmuSecondarySweepSetup secondary = source.Secondary.Sweep;
				secondary.Enabled = true;
				secondary.Count = Count("scount", 3);
				secondary.Start = new QualifiedDouble(Number("sstart", 0));
				secondary.StepWidth = new QualifiedDouble(Number("sstep", secondVoltage ? 0.5 : 1E-4));
				secondary.Compliance = new QualifiedDouble(Number("scompliance", secondVoltage ? 0.01 : 5));
			}
			return source;
		}

		/// <summary>
		/// Builds the source setup of a sweep of one SMU: a voltage or current sweep from start to
		/// stop in the given points (scale LINEAR or LOG10, locus SINGLE or DOUBLE), with the given
		/// compliance; the synchronous and the secondary sweep stay off.
		/// </summary>
		public static IvSweepSourceSetup BuildStaircaseSweep(ISetupContext context, SmuDescriptor smu, SmuDescriptor secondarySmu, bool voltage, double start, double stop, int points, string scale, string locus, double compliance)
		{
			IvSweepSourceSetup source = new IvSweepSourceSetup(context, smu, secondarySmu);
			source.Primary.Effective = voltage ? PrimaryIvSweepSetup.SetupSwitch.VSweep : PrimaryIvSweepSetup.SetupSwitch.ISweep;
			SmuPrimarySweepSetup sweep = source.Primary.Sweep;
			sweep.Scale = SweepOption(sweep.Scales, scale);
			sweep.Locus = SweepOption(sweep.Loci, locus);
			sweep.Start = new QualifiedDouble(start);
			sweep.Stop = new QualifiedDouble(stop);
			sweep.StepWidth = new QualifiedDouble(points > 1 ? (stop - start) / (points - 1) : 0);
			sweep.Compliance = new QualifiedDouble(compliance);
			return source;
		}

		/// <summary>
		/// Runs a sweep as a host does: ports and biases of its SMUs (the swept ones dependent), the
		/// measured side of each (current of a voltage source, voltage of a current source) with a
		/// time stamp, the source, monitor, timing (hold, delay) and ADC setups and the trigger
		/// counts; then per secondary step one trigger and reads until the data ends, and aborts.
		/// Prints and returns the rows: the source series, then the measured values.
		/// </summary>
		public static List<IQualifiedDouble[]> MeasureStaircaseSweep(ISetupContext context, IvSweepSourceSetup source, SmuIvPulseSetup pulse, double hold, double delay, out DataFmtIEEE754Reader reader)
		{
			SmuPrimarySweepSetup primary = source.Primary.Sweep;
			SmuSecondarySweepSetup secondary = source.Secondary.Sweep;
			List<SmuDescriptor> swept = new List<SmuDescriptor>();
			List<bool> voltage = new List<bool>();
			void Take(SmuDescriptor smu, bool forcesVoltage)
			{
				if (swept.Contains(smu)) return;
				swept.Add(smu);
				voltage.Add(forcesVoltage);
			}
			Take(primary.SmuDscr, primary is SmuPrimaryVSweepSetup);
			if (primary.Synchronous.Enabled) Take(primary.Synchronous.SmuDscr, primary is SmuPrimaryVSweepSetup);
			if (secondary.Enabled) Take(secondary.SmuDscr, secondary is SmuSecondaryVSweepSetup);

			MultiChannelPortSetup ports = new MultiChannelPortSetup(context);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(context);
			monitor.Mode = pulse.Enabled ? IvSweepMonitorSetup.Modes.Pulsed : IvSweepMonitorSetup.Modes.Staircase;
			monitor.TimeStampName = "t";
			for (int i = 0; i < swept.Count; i++)
			{
				ports.Add(swept[i]);
				SmuIvBiasSetup lead = (SmuIvBiasSetup)bias.Sequence.Add(swept[i]);
				lead.Effective = voltage[i] ? SmuIvBiasSetup.SetupSwitch.VBias : SmuIvBiasSetup.SetupSwitch.IBias;
				SmuIvMonitorSetup side = (SmuIvMonitorSetup)monitor.Sequence.Add(swept[i]);
				side.Effective = voltage[i] ? SmuIvMonitorSetup.SetupSwitch.IMonitor : SmuIvMonitorSetup.SetupSwitch.VMonitor;
			}
			bias.Subordinate(new ResourceDescriptorSet(swept.ToArray()));
			IvSweepTimingSetup timing = new IvSweepTimingSetup(context);
			timing.HoldTime = new QualifiedDouble(hold);
			timing.DelayTime = new QualifiedDouble(delay);
			AdcSetup adc = new AdcSetup(context);

			DatumDescriptorSet data = new DatumDescriptorSet();
			source.CollectData(data);
			monitor.CollectTimeStampData(data);
			ChannelDataGeneratorSet generators = (ChannelDataGeneratorSet)source.SelectData(data);
			reader = (DataFmtIEEE754Reader)monitor.SelectData(data);

			ports.SetUp();
			bias.SetUp();
			source.SetUp();
			monitor.SetUp();
			timing.ApplyTo(bias, monitor, pulse, adc);
			adc.SetMonitorChannels(monitor.Sequence.GetMonitoredChannels());
			adc.SetUp();
			bias.ApplyTriggerCount(primary.SampleCount);
			monitor.ApplyTriggerCount(primary.SampleCount);
			source.ThrowOnError();

			Console.Write("point");
			for (int g = 0; g < generators.Count; g++) Console.Write("\t" + generators[g].DatumDscr.Name + " (source)");
			for (int d = 0; d < reader.DatumDscrs.Count; d++) Console.Write("\t" + reader.DatumDscrs[d].Name + " (measured)");
			Console.WriteLine();
			InternalTrigger trigger = new InternalTrigger(context);
			List<IQualifiedDouble[]> rows = new List<IQualifiedDouble[]>();
			IQualifiedDouble[] measured = new IQualifiedDouble[reader.DatumDscrs.Count];
			for (int step = 0; step < (secondary.Enabled ? secondary.Count : 1); step++)
			{
				if (secondary.Enabled)
				{
					secondary.Step(step);
					context.Cuios.FlushAllQueues();
				}
				trigger.Trigger(step == 0, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());
				reader.ClearDataEnded();
				while (reader.Read(5000, measured, 0) != -1)
				{
					IQualifiedDouble[] row = new IQualifiedDouble[generators.Count + measured.Length];
					for (int g = 0; g < generators.Count; g++) row[g] = generators[g].Generate();
					measured.CopyTo(row, generators.Count);
					rows.Add(row);
					Console.WriteLine(rows.Count + "\t" + string.Join("\t", Array.ConvertAll(row, Show)));
				}
			}
			trigger.Abort();
			return rows;
		}

		/// <summary>
		/// The option of the set with the given name (case ignored), or a descriptor of that name the
		/// set does not hold.
		/// </summary>
		private static IDescriptor SweepOption(IDescriptorSet options, string name)
		{
			for (int i = 0; i < options.Count; i++)
			{
				if (string.Equals(options[i].ToString(), name, StringComparison.OrdinalIgnoreCase)) return options[i];
			}
			return new Descriptor(name);
		}
		#endregion
	}
}
