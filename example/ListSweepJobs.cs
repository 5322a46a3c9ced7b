using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using ChannelDataGeneratorSet = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGeneratorSet;

namespace Example
{
	public static partial class Program
	{
		#region List sweep
		/// <summary>
		/// A list sweep of list1=&lt;v,v,...&gt; on SMU1 and, when given, list2 on SMU2; sourceN=V|I
		/// picks what SMU N forces, complianceN its compliance; stop, post and retention name the
		/// stop condition, the post output and the bias retention; secondary=&lt;v,v,...&gt; adds a
		/// secondary voltage list on the last SMU (secondarycompliance); select=&lt;name,...&gt;
		/// keeps only the named data. Prints the source series and the measured values a point.
		/// </summary>
		private static void RunListSweep()
		{
			ShowListSweep(session.Context, BuildListSweep(session.Context));
		}

		/// <summary>
		/// Builds the source setup of the list sweep from the values given on the command line.
		/// </summary>
		private static IvListSweepSourceSetup BuildListSweep(SetupContext context)
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			List<SmuDescriptor> swept = new List<SmuDescriptor>();
			List<double[]> lists = new List<double[]>();
			List<bool> voltage = new List<bool>();
			List<double> compliances = new List<double>();
			for (int n = 1; n <= smus.Count; n++)
			{
				string list = Text("list" + n, n == 1 ? "0.1,0.5,-0.2,1" : null);
				if (list == null) continue;
				swept.Add(smus[n - 1]);
				lists.Add(ListSweepValues(list));
				voltage.Add(Text("source" + n, "V").ToUpperInvariant() == "V");
				compliances.Add(Number("compliance" + n, voltage[voltage.Count - 1] ? 0.01 : 10));
			}
			IvListSweepSourceSetup source = BuildListSweep(context, smus[smus.Count - 1], swept.ToArray(), lists.ToArray(), voltage.ToArray(), compliances.ToArray());
			PrimaryIvListSweepSetup primary = source.Primary;
			primary.StopCondition = ListSweepOption(primary.StopConditions, Text("stop", primary.StopCondition.ToString()));
			primary.PostOutput = ListSweepOption(primary.PostOutputs, Text("post", primary.PostOutput.ToString()));
			primary.BiasRetention = ListSweepOption(primary.BiasRetentions, Text("retention", primary.BiasRetention.ToString()));
			string secondary = Text("secondary", null);
			if (secondary != null)
			{
				source.Secondary.Sweep = source.Secondary.VSweep;
				source.Secondary.Sweep.Enabled = true;
				source.Secondary.Sweep.Sources = new QualifiedDoubleTable(ListSweepValues(secondary), new QualifiedDouble(0));
				source.Secondary.Sweep.Compliance = new QualifiedDouble(Number("secondarycompliance", 0.01));
			}
			return source;
		}

		/// <summary>
		/// Prints the options of the list sweep, measures it (select=&lt;name,...&gt; keeps only
		/// the named data) and prints the table.
		/// </summary>
		private static void ShowListSweep(ISetupContext context, IvListSweepSourceSetup source)
		{
			PrimaryIvListSweepSetup primary = source.Primary;
			Console.WriteLine("stop " + primary.StopCondition + ", post output " + primary.PostOutput + ", bias retention " + primary.BiasRetention + ", " + primary.Count + " point(s)" + (source.Secondary.Sweep.Enabled ? " x " + source.Secondary.Sweep.Count + " secondary step(s)" : ""));
			string select = Text("select", null);
			string[] columns;
			List<IQualifiedDouble[]> rows = MeasureListSweep(context, source, new IvListSweepMonitorSetup(context), new IvListSweepTimingSetup(context), new MultiChannelIvPulseSetup(context), select == null ? null : select.Split(','), out columns);
			Console.WriteLine("point\t" + string.Join("\t", columns));
			for (int i = 0; i < rows.Count; i++) Console.WriteLine((i + 1) + "\t" + string.Join("\t", Array.ConvertAll(rows[i], Show)));
		}

		/// <summary>
		/// Builds the source setup of a list sweep: one list sweep a SMU of the primary sequence,
		/// forcing the given values (voltage or current) with the given compliance; the secondary
		/// sweep (on secondarySmu) stays off.
		/// </summary>
		public static IvListSweepSourceSetup BuildListSweep(ISetupContext context, SmuDescriptor secondarySmu, SmuDescriptor[] smus, double[][] lists, bool[] voltage, double[] compliances)
		{
			IvListSweepSourceSetup source = new IvListSweepSourceSetup(context, secondarySmu);
			for (int i = 0; i < smus.Length; i++)
			{
				SmuIvListSweepSetup setup = source.Primary.Sequence.Add(smus[i]);
				setup.Effective = voltage[i] ? SmuIvListSweepSetup.SetupSwitch.VSweep : SmuIvListSweepSetup.SetupSwitch.ISweep;
				setup.Sweep.Sources = new QualifiedDoubleTable(lists[i], new QualifiedDouble(0));
				setup.Sweep.Compliance = new QualifiedDouble(compliances[i]);
			}
			return source;
		}

		/// <summary>
		/// Runs a list sweep as a host does: selects the data (the named ones, or all the source
		/// collects when names is null), holds every swept SMU as a dependent bias and monitors it
		/// (current of a voltage source, voltage of a current source), sets up, applies timing and
		/// trigger counts, then triggers and reads once per secondary step. Returns one row a point:
		/// the generated source values, then the measured ones, as the columns name them.
		/// </summary>
		public static List<IQualifiedDouble[]> MeasureListSweep(ISetupContext context, IvListSweepSourceSetup source, IvListSweepMonitorSetup monitor, IvListSweepTimingSetup timing, MultiChannelIvPulseSetup pulse, string[] names, out string[] columns)
		{
			DatumDescriptorSet data = new DatumDescriptorSet();
			source.CollectData(data);
			DatumDescriptorSet selection = new DatumDescriptorSet();
			for (int i = 0; i < data.Count; i++)
			{
				if (names == null || Array.IndexOf(names, data[i].Name) >= 0) selection.Add(data[i]);
			}
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
			for (int i = 0; i < source.Primary.Sequence.Count; i++)
			{
				SmuListSweepSetup sweep = source.Primary.Sequence[i].Sweep;
				SmuIvBiasSetup lead = (SmuIvBiasSetup)bias.Sequence.Add(sweep.SmuDscr);
				SmuIvMonitorSetup measured = (SmuIvMonitorSetup)monitor.Sequence.Add(sweep.SmuDscr);
				if (sweep is SmuVListSweepSetup)
				{
					lead.Bias = lead.VBias;
					((SmuVListSweepSetup)sweep).Associate(lead.VBias);
				}
				else
				{
					lead.Bias = lead.IBias;
					((SmuIListSweepSetup)sweep).Associate(lead.IBias);
					measured.Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
				}
				lead.Dependent = true;
			}
			if (source.Secondary.Sweep.Enabled)
			{
				SmuIvBiasSetup lead = (SmuIvBiasSetup)bias.Sequence.Add(source.Secondary.Sweep.SmuDscr);
				lead.Bias = lead.VBias;
				source.Secondary.VSweep.Associate(lead.VBias);
				monitor.Sequence.Add(source.Secondary.Sweep.SmuDscr);
			}
			ChannelDataGeneratorSet generators = (ChannelDataGeneratorSet)source.SelectData(selection);
			DataFmtIEEE754Reader reader = (DataFmtIEEE754Reader)monitor.SelectData(selection);

			bias.SetUp();
			source.SetUp();
			monitor.SetUp();
			timing.SetUp();
			timing.ApplyTo(bias, monitor, pulse, new AdcSetup(context));
			source.ApplyTriggerCount(source.Primary.Count);
			monitor.ApplyTriggerCount(source.Primary.Count);

			columns = new string[generators.Count + reader.DatumDscrs.Count];
			for (int g = 0; g < generators.Count; g++) columns[g] = generators[g].DatumDscr.Name + " (source)";
			for (int d = 0; d < reader.DatumDscrs.Count; d++) columns[generators.Count + d] = reader.DatumDscrs[d].Name + " (measured)";
			List<IQualifiedDouble[]> rows = new List<IQualifiedDouble[]>();
			InternalTrigger trigger = new InternalTrigger(context);
			for (int step = 0; step < (source.Secondary.Sweep.Enabled ? source.Secondary.Sweep.Count : 1); step++)
			{
				if (source.Secondary.Sweep.Enabled)
				{
					source.Secondary.Sweep.Step(step);
					context.Cuios.FlushAllQueues();
				}
				trigger.Trigger(step == 0, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());
				reader.ClearDataEnded();
				IQualifiedDouble[] row = new IQualifiedDouble[columns.Length];
				while (reader.Read(5000, row, generators.Count) != -1)
				{
					for (int g = 0; g < generators.Count; g++) row[g] = generators[g].Generate();
					rows.Add(row);
					row = new IQualifiedDouble[columns.Length];
				}
			}
			return rows;
		}

		/// <summary>
		/// Parses a comma-separated list of numbers.
		/// </summary>
		private static double[] ListSweepValues(string list)
		{
			string[] texts = list.Split(',');
			double[] values = new double[texts.Length];
			for (int i = 0; i < texts.Length; i++) values[i] = double.Parse(texts[i], CultureInfo.InvariantCulture);
			return values;
		}

		/// <summary>
		/// The option of the given name, or a descriptor no option equals (for the setter to refuse).
		/// </summary>
		private static IDescriptor ListSweepOption(IDescriptorSet options, string name)
		{
			for (int i = 0; i < options.Count; i++)
			{
				if (options[i].ToString() == name) return options[i];
			}
			return new Descriptor(name);
		}
		#endregion
	}
}
