/*
 * Runs a staircase sweep on two SMUs, one forcing voltage and one forcing current, with values
 * taken from the command line. BuildMultisweep fills the primary sequence and the sweep options.
 * MeasureMultisweep then adds a bias setup, a monitor setup and hold and delay timing on the same
 * two SMUs, sets them all up, triggers once and prints one row a point. The two methods share only
 * the context and the order of the primary sequence: MeasureMultisweep takes the voltage and
 * current SMUs back from its first two entries.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	/// <summary>
	/// The multi-channel staircase sweep.
	/// </summary>
	public static partial class Program
	{
		#region Multi-channel staircase sweep
		/// <summary>
		/// Sweeps SMU1 in voltage (vstart, vstop, icomp) and SMU2 in current (istart, istop, vcomp)
		/// together over steps points (locus=SINGLE|DOUBLE, scale=LINEAR|LOG10, stop=NONE|STOP ANY ABNORMAL,
		/// post=START|STOP, retain=ON|OFF, hold, delay), then prints the source values and the
		/// measured data of each channel. channels=&lt;n&gt; puts n channels into the sequence.
		/// </summary>
		private static void RunMultisweep()
		{
			MeasureMultisweep(session.Context, BuildMultisweep(session.Context));
		}

		/// <summary>
		/// Builds the source setup of the multi-channel sweep from the values given on the command line.
		/// </summary>
		private static MultiChannelIvSweepSourceSetup BuildMultisweep(SetupContext context)
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// The voltage sweep goes to the first SMU of the map and the current sweep to the
			// second. With a single SMU, 1 % 1 = 0, so both sweeps are added on that same SMU.
			SmuDescriptor vSmu = smus[0], iSmu = smus[1 % smus.Count];
			// An option of the set by name, or a descriptor of that name the set does not hold.
			IDescriptor Find(IDescriptorSet options, string name)
			{
				for (int i = 0; i < options.Count; i++)
				{
					// The match ignores case on ToString, so scale=linear finds LINEAR. A name
					// that matches nothing falls through to a new descriptor of that name, and the
					// setter decides what to do with it.
					if (string.Equals(options[i].ToString(), name, StringComparison.OrdinalIgnoreCase)) return options[i];
				}
				return new Descriptor(name);
			}

			// The secondary sweep is given a virtual SMU descriptor rather than one from the map.
			MultiChannelIvSweepSourceSetup source = new MultiChannelIvSweepSourceSetup(context, SmuDescriptor.CreateVirtual());
			PrimaryMultiChannelIvSweepSetup primary = source.Primary;
			SmuIvSweepRangeSetup vSweep = primary.Sequence.Add(vSmu);
			// Effective picks which of the entry's sweeps is used. Here it forces voltage from
			// vstart to vstop, with icomp as the current compliance.
			vSweep.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
			vSweep.Sweep.Start = new FullScaleQualifiedDouble(Number("vstart", 0));
			vSweep.Sweep.Stop = new FullScaleQualifiedDouble(Number("vstop", 2));
			vSweep.Sweep.Compliance = new FullScaleQualifiedDouble(Number("icomp", 0.01));
			SmuIvSweepRangeSetup iSweep = primary.Sequence.Add(iSmu);
			iSweep.Effective = SmuIvSweepRangeSetup.SetupSwitch.ISweep;
			iSweep.Sweep.Start = new FullScaleQualifiedDouble(Number("istart", 1E-4));
			iSweep.Sweep.Stop = new FullScaleQualifiedDouble(Number("istop", 1E-3));
			iSweep.Sweep.Compliance = new FullScaleQualifiedDouble(Number("vcomp", 5));
			// Extra entries start at index 2 and wrap around the map. With channels=4 and three
			// SMUs, n=2 adds smus[2] and n=3 adds smus[0]. The default channels=2 adds none.
			for (int n = 2; n < Count("channels", 2); n++) primary.Sequence.Add(smus[n % smus.Count]);
			primary.Scale = Find(primary.Scales, Text("scale", "LINEAR"));
			primary.Locus = Find(primary.Loci, Text("locus", "SINGLE"));
			// Count truncates toward zero, so steps=5.9 gives 5 steps.
			primary.StepCount = Count("steps", 5);
			primary.StopCondition = Find(primary.StopConditions, Text("stop", "NONE"));
			primary.PostOutput = Find(primary.PostOutputs, Text("post", "START"));
			primary.BiasRetention = Find(primary.BiasRetentions, Text("retain", "OFF"));
			return source;
		}

		/// <summary>
		/// Runs the multi-channel sweep of the source setup (hold, delay) and prints its data.
		/// </summary>
		private static void MeasureMultisweep(SetupContext context, MultiChannelIvSweepSourceSetup source)
		{
			PrimaryMultiChannelIvSweepSetup primary = source.Primary;
			// This relies on BuildMultisweep having put the voltage SMU first and the current SMU
			// second.
			SmuDescriptor vSmu = primary.Sequence[0].SmuDscr, iSmu = primary.Sequence[1].SmuDscr;
			Console.WriteLine("primary: " + primary.Sequence.Count + " channels, " + primary.Locus + " " + primary.Scale + ", " + primary.StepCount + " steps, " + primary.SampleCount + " samples, stop " + primary.StopCondition + ", post " + primary.PostOutput + ", bias retention " + primary.BiasRetention);

			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
			bias.Sequence.Add(vSmu);
			bias.Sequence.Add(iSmu);
			bias.Subordinate(new ResourceDescriptorSet(new ResourceDescriptor[] { vSmu, iSmu }));
			MultiChannelIvSweepMonitorSetup monitor = new MultiChannelIvSweepMonitorSetup(context);
			((SmuIvMonitorSetup)monitor.Sequence.Add(vSmu)).Effective = SmuIvMonitorSetup.SetupSwitch.IMonitor;
			((SmuIvMonitorSetup)monitor.Sequence.Add(iSmu)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
			// Hold and delay default to 0 and reach the instrument only through ApplyTo, after the
			// setups are done.
			IvSweepTimingSetup timing = new IvSweepTimingSetup(context);
			timing.HoldTime = new FullScaleQualifiedDouble(Number("hold", 0));
			timing.DelayTime = new FullScaleQualifiedDouble(Number("delay", 0));

			DatumDescriptorSet data = new DatumDescriptorSet();
			source.CollectData(data);
			Console.Write("data:");
			for (int d = 0; d < data.Count; d++) Console.Write(" " + data[d].Name);
			Console.WriteLine();
			// The generators and the reader come from the same collected set. The generators
			// supply the source columns printed before the bar, and the reader supplies the
			// measured columns after it.
			ChannelDataGeneratorSet generators = (ChannelDataGeneratorSet)source.SelectData(data);
			IChannelDataReader reader = monitor.SelectData(data);

			bias.SetUp();
			source.SetUp();
			monitor.SetUp();
			timing.ApplyTo(bias, monitor, new MultiChannelIvPulseSetup(context), new AdcSetup(context));
			// Both trigger counts take primary.SampleCount, which the header prints next to
			// StepCount.
			bias.ApplyTriggerCount(primary.SampleCount);
			monitor.ApplyTriggerCount(primary.SampleCount);
			// Source errors are thrown before the trigger, so a refused sweep setup is never
			// triggered.
			source.ThrowOnError();
			new InternalTrigger(context).Trigger(true, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());

			DataFmtIEEE754Reader measured = (DataFmtIEEE754Reader)reader;
			Console.Write("point");
			for (int g = 0; g < generators.Count; g++) Console.Write("\t" + generators[g].DatumDscr.Name);
			Console.Write("\t|");
			for (int d = 0; d < measured.DatumDscrs.Count; d++) Console.Write("\t" + measured.DatumDscrs[d].Name);
			Console.WriteLine();
			IQualifiedDouble[] row = new IQualifiedDouble[measured.DatumDscrs.Count];
			// Reading stops at the first negative result. The one row array is reused, so each row
			// is printed before the next Read overwrites it.
			for (int point = 1; measured.Read(5000, row, 0) >= 0; point++)
			{
				Console.Write(point);
				// Each generator's Generate is called once a row, which keeps its source column in
				// step with the measured rows.
				for (int g = 0; g < generators.Count; g++) Console.Write("\t" + Show(generators[g].Generate()));
				Console.Write("\t|");
				foreach (IQualifiedDouble value in row) Console.Write("\t" + Show(value));
				Console.WriteLine();
			}
		}
		#endregion
	}
}
