using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	/// <summary>
	/// Output ports, DC bias, measurement ranging and integration time, wait times.
	/// </summary>
	public static partial class Program
	{
		#region Output ports
		/// <summary>
		/// Turns the ports of smus=&lt;SMU1,...&gt; on (the others off) with filter=ON|OFF,
		/// low=GROUNDED|FLOATING and hcap=ON|OFF, then retains, stabilizes and sets them down.
		/// </summary>
		private static void RunPorts()
		{
			MultiChannelPortSetup ports = new MultiChannelPortSetup(session.Context);
			foreach (SmuDescriptor smu in Smus())
			{
				ports.Add(smu);
			}
			for (int i = 0; i < ports.Sequence.Count; i++)
			{
				SmuPortSetup port = (SmuPortSetup)ports.Sequence[i];
				port.Filter = Pick(port.Filters, Text("filter", "ON"));
				port.LowState = Pick(port.LowStates, Text("low", "GROUNDED"));
				port.HighCap = Pick(port.HighCaps, Text("hcap", "OFF"));
				Console.WriteLine(port.SmuDscr + ": filter " + port.Filter + ", low " + port.LowState + ", high capacitance " + port.HighCap);
			}
			ports.SetUp();
			ShowPorts("set up");
			ports.Retain();
			Console.Write("retained:");
			for (int i = 0; i < session.Context.Retention.Count; i++) Console.Write(" channel " + session.Context.Retention[i].Channel.Number);
			Console.WriteLine();
			ports.Stabilize();
			ShowPorts("stabilized");
			ports.SetDown();
			ShowPorts("set down");
			ports.ThrowOnError();
		}

		/// <summary>
		/// Prints the output state and low terminal every SMU of the instrument reports.
		/// </summary>
		private static void ShowPorts(string step)
		{
			if (session.Device == null)
			{
				Console.WriteLine(step + " (offline: no instrument to ask)");
				return;
			}
			Console.Write(step + ":");
			foreach (Smu smu in session.Configuration.GetSmus())
			{
				Console.Write(" channel " + smu.Channel.Number + " output " + State(new OutpQ { Channel = smu.Channel }) + " low " + State(new OutpLowQ { Channel = smu.Channel })
					+ " filter " + State(new RawCommand(":OUTP" + smu.Channel.Number + ":FILT:LPAS:STAT?")) + " hcap " + State(new RawCommand(":OUTP" + smu.Channel.Number + ":HCAP?")) + ";");
			}
			Console.WriteLine();
		}
		#endregion

		#region DC bias
		/// <summary>
		/// Biases smus=&lt;SMU1,...&gt;: for the k-th one mode&lt;k&gt;=V|I, source&lt;k&gt; and compliance&lt;k&gt;
		/// (defaults V, k volts, 0.1 A; I: 20 V); then reads back the compliance side of every channel.
		/// </summary>
		private static void RunBias()
		{
			MeasureBias(session.Context, BuildBias(session.Context));
		}

		/// <summary>
		/// Builds the bias setup of the SMUs from the values given on the command line.
		/// </summary>
		private static MultiChannelBiasSetup BuildBias(SetupContext context)
		{
			List<SmuDescriptor> smus = Smus();
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
			for (int k = 1; k <= smus.Count; k++)
			{
				SmuDescriptor smu = smus[k - 1];
				SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence.Add(smu);
				bool voltage = Text("mode" + k, "V").ToUpperInvariant() == "V";
				item.Effective = voltage ? SmuIvBiasSetup.SetupSwitch.VBias : SmuIvBiasSetup.SetupSwitch.IBias;
				item.Bias.Source = new FullScaleQualifiedDouble(Number("source" + k, k));
				item.Bias.Compliance = new FullScaleQualifiedDouble(Number("compliance" + k, voltage ? 0.1 : 20));
				Console.WriteLine(smu + ": " + item.SourceMode + " source " + Show(item.Bias.Source) + ", compliance " + Show(item.Bias.Compliance));
			}
			return bias;
		}

		/// <summary>
		/// Turns on the ports of the biased SMUs, sets the bias up and reads back the compliance
		/// side of every channel.
		/// </summary>
		private static void MeasureBias(SetupContext context, MultiChannelBiasSetup bias)
		{
			MultiChannelPortSetup ports = new MultiChannelPortSetup(context);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(context);
			for (int i = 0; i < bias.Sequence.Count; i++)
			{
				SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence[i];
				ports.Add(item.SmuDscr);
				SmuIvMonitorSetup watch = (SmuIvMonitorSetup)monitor.Sequence.Add(item.SmuDscr);
				watch.Effective = item.Effective == SmuIvBiasSetup.SetupSwitch.VBias ? SmuIvMonitorSetup.SetupSwitch.IMonitor : SmuIvMonitorSetup.SetupSwitch.VMonitor;
			}
			ports.SetUp();
			bias.SetUp();
			Measure(context, bias, monitor, null);
		}

		/// <summary>
		/// Sets up the monitor (and the ADC on its channels), triggers one point on the biased and
		/// monitored channels, prints what the reader decodes and returns it.
		/// </summary>
		public static IQualifiedDouble[] Measure(ISetupContext context, MultiChannelBiasSetup bias, IvSweepMonitorSetup monitor, AdcSetup adc)
		{
			DatumDescriptorSet selection = new DatumDescriptorSet();
			for (int i = 0; i < monitor.Sequence.Count; i++)
			{
				SmuDescriptor smu = (SmuDescriptor)monitor.Sequence[i].ResDscr;
				selection.Add(new DatumDescriptor(smu.VName, null, PhysicalUnit.Voltage, new QualifiedDoubleRange()));
				selection.Add(new DatumDescriptor(smu.IName, null, PhysicalUnit.Current, new QualifiedDoubleRange()));
			}
			DataFmtIEEE754Reader reader = (DataFmtIEEE754Reader)monitor.SelectData(selection);
			monitor.SetUp();
			monitor.ApplyTriggerCount(1);
			if (adc != null)
			{
				adc.SetMonitorChannels(monitor.Sequence.GetMonitoredChannels());
				adc.SetUp();
			}
			bias.ApplyTriggerCount(1);
			new InternalTrigger(context).Trigger(true, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());
			IQualifiedDouble[] values = new IQualifiedDouble[reader.DatumDscrs.Count];
			Console.WriteLine("read " + reader.Read(10000, values, 0) + " value(s):");
			for (int i = 0; i < values.Length; i++)
			{
				Console.WriteLine("  " + reader.DatumDscrs[i].Name + " = " + Show(values[i]));
			}
			monitor.ThrowOnError();
			return values;
		}
		#endregion

		#region Measurement ranging and integration time
		/// <summary>
		/// Monitors smus=&lt;SMU1,...&gt; biased at source=&lt;volts&gt;: measure=I|V, ranging=AUTO|LIMITED AUTO|FIXED,
		/// range=&lt;boundary&gt; (e.g. 1mA, 2V), rating=NORMAL|RESOLUTION|SPEED, coeff=&lt;rating coefficient&gt;;
		/// adc=AUTO|MANUAL|PLC with adccoeff=&lt;n&gt; (aperture in us for MANUAL, PLCs for PLC).
		/// </summary>
		private static void RunMonitor()
		{
			MultiChannelPortSetup ports = new MultiChannelPortSetup(session.Context);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(session.Context);
			bool current = Text("measure", "I").ToUpperInvariant() == "I";
			foreach (SmuDescriptor smu in Smus())
			{
				ports.Add(smu);
				SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence.Add(smu);
				item.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				item.Bias.Source = new FullScaleQualifiedDouble(Number("source", 1));
				SmuIvMonitorSetup watch = (SmuIvMonitorSetup)monitor.Sequence.Add(smu);
				watch.Effective = current ? SmuIvMonitorSetup.SetupSwitch.IMonitor : SmuIvMonitorSetup.SetupSwitch.VMonitor;
				if (current)
				{
					SmuIMonitorSetup im = watch.IMonitor;
					im.RangingMode = Pick(im.RangingModes, Text("ranging", im.RangingMode.Name));
					if (Text("range", null) != null) im.RangeBoundary = Pick(im.RangeBoundaries, Text("range", null));
					im.RangeRating = Pick(SmuRanging.IRating.Set, Text("rating", im.RangeRating.Name));
					if (Text("coeff", null) != null) im.RangeRatingCoeff = new IntegralQualifiedDouble(Number("coeff", 0));
					Console.WriteLine(smu + " current monitor: " + im.RangingMode + " " + im.RangeBoundary + ", rating " + im.RangeRating + " " + Show(im.RangeRatingCoeff));
				}
				else
				{
					SmuVMonitorSetup vm = watch.VMonitor;
					vm.RangingMode = Pick(vm.RangingModes, Text("ranging", vm.RangingMode.Name));
					if (Text("range", null) != null) vm.RangeBoundary = Pick(vm.RangeBoundaries, Text("range", null));
					vm.RangeRating = Pick(SmuRanging.IRating.Set, Text("rating", vm.RangeRating.Name));
					if (Text("coeff", null) != null) vm.RangeRatingCoeff = new IntegralQualifiedDouble(Number("coeff", 0));
					Console.WriteLine(smu + " voltage monitor: " + vm.RangingMode + " " + vm.RangeBoundary + ", rating " + vm.RangeRating + " " + Show(vm.RangeRatingCoeff));
				}
			}
			AdcSetup adc = new AdcSetup(session.Context);
			adc.HsAdc.Mode = Pick(adc.HsAdc.Modes, Text("adc", "AUTO"));
			if (Text("adccoeff", null) != null) ((HsAdcAveragingSetup)adc.HsAdc.Averaging).Coeff = new IntegralQualifiedDouble(Number("adccoeff", 1));
			Console.WriteLine("ADC " + adc.HsAdc.Mode + " coefficient " + Show(((HsAdcAveragingSetup)adc.HsAdc.Averaging).Coeff) + ", aperture " + adc.HsAdc.EquivalentApertureTime + " s");
			ports.SetUp();
			bias.SetUp();
			Measure(session.Context, bias, monitor, adc);
		}
		#endregion

		#region Wait times
		/// <summary>
		/// Sets the source and monitor wait of every SMU: src=ON|OFF, srccoeff, srcoffset, mon=ON|OFF,
		/// moncoeff, monoffset.
		/// </summary>
		private static void RunWait()
		{
			WaitTimeSetup wait = new WaitTimeSetup(session.Context);
			wait.SourceStat = Pick(wait.SourceStats, Text("src", "ON"));
			wait.SourceCoeff = new FullScaleQualifiedDouble(Number("srccoeff", WaitTimeSetup.CoeffTraits.DefaultValue));
			wait.SourceOffset = new FullScaleQualifiedDouble(Number("srcoffset", WaitTimeSetup.OffsetTraits.DefaultValue));
			wait.MonitorStat = Pick(wait.MonitorStats, Text("mon", "ON"));
			wait.MonitorCoeff = new FullScaleQualifiedDouble(Number("moncoeff", WaitTimeSetup.CoeffTraits.DefaultValue));
			wait.MonitorOffset = new FullScaleQualifiedDouble(Number("monoffset", WaitTimeSetup.OffsetTraits.DefaultValue));
			Console.WriteLine("source wait " + wait.SourceStat + " coefficient " + Show(wait.SourceCoeff) + " offset " + Show(wait.SourceOffset));
			Console.WriteLine("monitor wait " + wait.MonitorStat + " coefficient " + Show(wait.MonitorCoeff) + " offset " + Show(wait.MonitorOffset));
			wait.SetUp();
			wait.ThrowOnError();
			if (session.Device == null) return;
			foreach (Smu smu in session.Configuration.GetSmus())
			{
				int n = smu.Channel.Number;
				Console.WriteLine("channel " + n + ": source wait auto " + State(new RawCommand(":SOUR" + n + ":WAIT:AUTO?")) + " gain " + State(new RawCommand(":SOUR" + n + ":WAIT:GAIN?")) + " offset " + State(new RawCommand(":SOUR" + n + ":WAIT:OFFS?"))
					+ "; monitor wait auto " + State(new RawCommand(":SENS" + n + ":WAIT:AUTO?")) + " gain " + State(new RawCommand(":SENS" + n + ":WAIT:GAIN?")) + " offset " + State(new RawCommand(":SENS" + n + ":WAIT:OFFS?")));
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The SMUs named by smus=&lt;SMU1,...&gt; (default SMU1).
		/// </summary>
		private static List<SmuDescriptor> Smus()
		{
			List<SmuDescriptor> smus = new List<SmuDescriptor>();
			foreach (string name in Text("smus", "SMU1").Split(','))
			{
				smus.Add(SmuDescriptor.Parse(name.Trim()));
			}
			return smus;
		}

		/// <summary>
		/// The descriptor of the set with the given name (any case); a name the set lacks is passed
		/// on as a new descriptor, for the setup to refuse.
		/// </summary>
		private static IDescriptor Pick(IDescriptorSet set, string name)
		{
			for (int i = 0; i < set.Count; i++)
			{
				if (string.Equals(set[i].Name, name, StringComparison.OrdinalIgnoreCase)) return set[i];
			}
			return new Descriptor(name);
		}

		/// <summary>
		/// What the instrument answers to a query; offline there is no instrument to ask.
		/// </summary>
		private static string State(ICommand query)
		{
			return session.Device == null ? "(offline)" : session.Cuio.QueryAsString(query, 1000).Trim();
		}
		#endregion
	}
}
