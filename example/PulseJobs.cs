using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Example
{
	public static partial class Program
	{
		#region Pulsed measurement
		/// <summary>
		/// Pulses smu=&lt;n&gt; from base=&lt;V&gt; to peak=&lt;V&gt; (compliance=&lt;A&gt;) with
		/// period=&lt;s&gt; and width=&lt;s&gt;, checks the timing, triggers and reads the peak current.
		/// </summary>
		private static void RunPulse()
		{
			MeasurePulse(session.Context, session.Configuration.Map.GetSmuDescriptor(Count("smu", 1) - 1), Number("base", 0.5), Number("peak", 2), Number("compliance", 0.01), Number("period", 0.01), Number("width", 0.002));
		}

		/// <summary>
		/// Pulses every SMU of the model together: peak&lt;n&gt;=&lt;V&gt; (default n V) from
		/// base&lt;n&gt;=&lt;V&gt;, delay&lt;n&gt;=&lt;s&gt; and width&lt;n&gt;=&lt;s&gt; per channel,
		/// compliance=&lt;A&gt;, period=&lt;s&gt;, mdelay=&lt;s&gt; (0 = auto) and averaging=&lt;count&gt;
		/// for all; checks the timing, triggers and reads each channel's peak current.
		/// </summary>
		private static void RunMultiPulse()
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			MeasureMultiPulse(session.Context, smus, MultiPulseChannels(smus), Number("compliance", 0.01), Number("period", 0.01), Number("mdelay", 0), Number("averaging", 1));
		}

		/// <summary>
		/// The rows of the multi-channel pulse given on the command line: base, peak, delay and
		/// width of each SMU.
		/// </summary>
		private static double[][] MultiPulseChannels(SmuDescriptorSet smus)
		{
			double[][] channels = new double[smus.Count][];
			for (int n = 1; n <= smus.Count; n++)
			{
				channels[n - 1] = new double[] { Number("base" + n, 0.5), Number("peak" + n, n), Number("delay" + n, 0), Number("width" + n, 0.002) };
			}
			return channels;
		}

		/// <summary>
		/// The staircase sweep of the sweep job on SMU1 with its primary pulsed: peaks from start=&lt;V&gt; to
		/// stop=&lt;V&gt; in points=&lt;n&gt; (compliance=&lt;A&gt;) on base=&lt;V&gt;, with
		/// period=&lt;s&gt; and width=&lt;s&gt;.
		/// </summary>
		private static void RunPulseSweep()
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			MeasurePulsedStaircase(session.Context, smus[0], smus[1 % smus.Count], Number("start", 0), Number("stop", 1), Count("points", 5), Number("compliance", 0.01), Number("base", 0.5), Number("period", 0.01), Number("width", 0.002));
		}

		/// <summary>
		/// The list sweep of the listsweep job on SMU1 with its primary pulsed: peaks list=&lt;v,v,...&gt;
		/// (compliance=&lt;A&gt;) on base=&lt;V&gt;, with delay=&lt;s&gt;, width=&lt;s&gt;,
		/// period=&lt;s&gt; and mdelay=&lt;s&gt; (0 = auto).
		/// </summary>
		private static void RunPulseList()
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			string[] columns;
			List<IQualifiedDouble[]> rows = MeasurePulsedList(session.Context, smus[0], smus[smus.Count - 1], ListSweepValues(Text("list", "1,2,0.5")), Number("compliance", 0.01), Number("base", 0.5), Number("delay", 0), Number("width", 0.002), Number("period", 0.01), Number("mdelay", 0), out columns);
			Console.WriteLine("point\t" + string.Join("\t", columns));
			for (int i = 0; i < rows.Count; i++) Console.WriteLine((i + 1) + "\t" + string.Join("\t", Array.ConvertAll(rows[i], Show)));
		}

		/// <summary>
		/// The staircase sweep of the sweep job with a pulsed primary voltage: its pulse setup (base, period,
		/// width) enabled by the sweep and checked against the aperture, then measured as the sweep job does;
		/// returns its rows.
		/// </summary>
		public static List<IQualifiedDouble[]> MeasurePulsedStaircase(ISetupContext context, SmuDescriptor smu, SmuDescriptor other, double start, double stop, int points, double compliance, double pulseBase, double period, double width)
		{
			IvSweepSourceSetup source = BuildStaircaseSweep(context, smu, other, true, start, stop, points, "LINEAR", "SINGLE", compliance);
			SmuPrimaryVSweepSetup sweep = (SmuPrimaryVSweepSetup)source.Primary.Sweep;
			sweep.PrimaryPulsed = true;
			// Switching drops the peaks beyond the pulse limits, so they are set again.
			sweep.Start = new FullScaleQualifiedDouble(start);
			sweep.Stop = new FullScaleQualifiedDouble(stop);
			SmuIvPulseSetup pulse = new SmuIvPulseSetup(context, smu);
			pulse.Effective = SmuIvPulseSetup.SetupSwitch.VPulse;
			sweep.Associate(pulse.VPulse);
			pulse.Pulse.PulseBase = new FullScaleQualifiedDouble(pulseBase);
			SetTiming(pulse.Pulse, period, width);
			SmuPulseApertureTimingInspector.Inspect(context, new AdcSetup(context).HsAdc, pulse);
			Console.WriteLine("pulsed " + sweep.DatumName + ": peaks " + Show(sweep.Start) + " to " + Show(sweep.Stop) + " V on " + Show(pulse.Pulse.PulseBase) + " V, period " + Show(pulse.Pulse.Period) + " s, width " + Show(pulse.Pulse.Duration) + " s");
			pulse.SetUp();
			DataFmtIEEE754Reader reader;
			return MeasureStaircaseSweep(context, source, pulse, 0, 0, out reader);
		}

		/// <summary>
		/// The list sweep of the listsweep job with a pulsed primary voltage list: its pulse channel (base, delay,
		/// width) associated with the list, the period and measurement delay, both timing
		/// inspectors, the pulsed monitor and timing, then measured as the listsweep job does; returns its rows.
		/// </summary>
		public static List<IQualifiedDouble[]> MeasurePulsedList(ISetupContext context, SmuDescriptor smu, SmuDescriptor secondary, double[] peaks, double compliance, double pulseBase, double delay, double width, double period, double measurementDelay, out string[] columns)
		{
			IvListSweepSourceSetup source = BuildListSweep(context, secondary, new SmuDescriptor[] { smu }, new double[][] { peaks }, new bool[] { true }, new double[] { compliance });
			SmuVListSweepSetup sweep = (SmuVListSweepSetup)source.Primary.Sequence[0].Sweep;
			sweep.PulseSourced = true;
			// Switching drops the peaks beyond the pulse limits, so they are set again.
			sweep.Sources = new QualifiedDoubleTable(peaks, new QualifiedDouble(0));
			MultiChannelIvPulseSetup pulse = new MultiChannelIvPulseSetup(context);
			pulse.Period = new FullScaleQualifiedDouble(period);
			pulse.MeasurementDelayTime = new FullScaleQualifiedDouble(measurementDelay);
			SmuIvPulseChannelSetup channel = pulse.Sequence.Add(smu);
			channel.Effective = SmuIvPulseChannelSetup.SetupSwitch.VPulse;
			sweep.Associate((SmuVPulseChannelSetup)channel.Pulse);
			channel.Pulse.PulseBase = new FullScaleQualifiedDouble(pulseBase);
			channel.Pulse.DelayTime = new FullScaleQualifiedDouble(delay);
			channel.Pulse.Duration = new FullScaleQualifiedDouble(width);
			SmuPulsePeakTimingInspector.Inspect(context, pulse);
			SmuPulseApertureTimingInspector.Inspect(context, new AdcSetup(context).HsAdc, pulse);
			IvListSweepMonitorSetup monitor = new IvListSweepMonitorSetup(context);
			monitor.Mode = IvListSweepMonitorSetup.Modes.Pulsed;
			IvListSweepTimingSetup timing = new IvListSweepTimingSetup(context);
			timing.Pulsed = true;
			timing.Associate(pulse);
			Console.WriteLine("pulsed " + sweep.DatumName + ": " + sweep.Count + " peak(s) on " + Show(channel.Pulse.PulseBase) + " V, delay " + Show(channel.Pulse.DelayTime) + " s, width " + Show(channel.Pulse.Duration) + " s, period " + Show(pulse.Period) + " s");
			pulse.SetUp();
			return MeasureListSweep(context, source, monitor, timing, pulse, null, out columns);
		}

		/// <summary>
		/// A one-channel voltage pulse as a host runs it: the port, the pulsed bias (peak,
		/// compliance) and its pulse setup (base, period, width), the aperture check, the pulsed
		/// monitor of the current, timing and trigger; prints and returns what was read.
		/// </summary>
		public static IQualifiedDouble[] MeasurePulse(ISetupContext context, SmuDescriptor smu, double pulseBase, double peak, double compliance, double period, double width)
		{
			MultiChannelPortSetup ports = new MultiChannelPortSetup(context);
			ports.Add(smu);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
			SmuIvBiasSetup source = (SmuIvBiasSetup)bias.Sequence.Add(smu);
			source.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			source.VBias.Pulsed = true;
			source.VBias.Source = new FullScaleQualifiedDouble(peak);
			source.VBias.Compliance = new FullScaleQualifiedDouble(compliance);
			SmuIvPulseSetup pulse = new SmuIvPulseSetup(context, smu);
			pulse.Effective = SmuIvPulseSetup.SetupSwitch.VPulse;
			source.VBias.Associate(pulse.VPulse);
			pulse.Pulse.PulseBase = new FullScaleQualifiedDouble(pulseBase);
			SetTiming(pulse.Pulse, period, width);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(context);
			monitor.Mode = IvSweepMonitorSetup.Modes.Pulsed;
			monitor.Sequence.Add(smu);
			AdcSetup adc = new AdcSetup(context);
			SmuPulseApertureTimingInspector.Inspect(context, adc.HsAdc, pulse);
			Console.WriteLine(smu + ": " + Show(pulse.Pulse.PulseBase) + " -> " + Show(source.VBias.Source) + " V, compliance " + Show(source.VBias.Compliance) + " A, period " + Show(pulse.Pulse.Period) + " s, width " + Show(pulse.Pulse.Duration) + " s, aperture " + adc.HsAdc.EquivalentApertureTime + " s");

			ports.SetUp();
			bias.SetUp();
			pulse.SetUp();
			return TriggerAndRead(context, bias, monitor, adc, delegate { monitor.ApplyTriggerCount(1); new IvSweepTimingSetup(context).ApplyTo(bias, monitor, pulse, adc); });
		}

		/// <summary>
		/// A multi-channel voltage pulse as a host runs it: per SMU the port, the multi-channel
		/// pulsed bias (peak, compliance) and its pulse channel (base, delay, width: one row of
		/// channels each), the shared period, measurement delay and averaging count, both timing
		/// inspectors, the pulsed monitors, timing and trigger; prints and returns what was read.
		/// </summary>
		public static IQualifiedDouble[] MeasureMultiPulse(ISetupContext context, SmuDescriptorSet smus, double[][] channels, double compliance, double period, double measurementDelay, double averaging)
		{
			MultiChannelBiasSetup bias;
			MultiChannelIvPulseSetup pulse;
			BuildMultiPulse(context, smus, channels, compliance, period, measurementDelay, averaging, out bias, out pulse);
			return MeasureMultiPulse(context, bias, pulse);
		}

		/// <summary>
		/// Builds the setups of a multi-channel voltage pulse: per SMU the multi-channel pulsed
		/// bias (peak, compliance) and its pulse channel (base, delay, width: one row of channels
		/// each), and the shared period, measurement delay and averaging count.
		/// </summary>
		public static void BuildMultiPulse(ISetupContext context, SmuDescriptorSet smus, double[][] channels, double compliance, double period, double measurementDelay, double averaging, out MultiChannelBiasSetup bias, out MultiChannelIvPulseSetup pulse)
		{
			bias = new MultiChannelBiasSetup(context);
			pulse = new MultiChannelIvPulseSetup(context);
			pulse.Period = new FullScaleQualifiedDouble(period);
			pulse.MeasurementDelayTime = new FullScaleQualifiedDouble(measurementDelay);
			pulse.PulseAveragingCount = new FullScaleQualifiedDouble(averaging);
			for (int i = 0; i < smus.Count; i++)
			{
				SmuIvBiasSetup source = (SmuIvBiasSetup)bias.Sequence.Add(smus[i]);
				source.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
				source.VBias.MultiChannelPulsed = true;
				source.VBias.Source = new FullScaleQualifiedDouble(channels[i][1]);
				source.VBias.Compliance = new FullScaleQualifiedDouble(compliance);
				SmuIvPulseChannelSetup channel = pulse.Sequence.Add(smus[i]);
				channel.Effective = SmuIvPulseChannelSetup.SetupSwitch.VPulse;
				source.VBias.Associate((SmuVPulseChannelSetup)channel.Pulse);
				channel.Pulse.PulseBase = new FullScaleQualifiedDouble(channels[i][0]);
				channel.Pulse.DelayTime = new FullScaleQualifiedDouble(channels[i][2]);
				channel.Pulse.Duration = new FullScaleQualifiedDouble(channels[i][3]);
			}
		}

		/// <summary>
		/// Runs a multi-channel voltage pulse as a host does: per biased SMU the port, the pulse
		/// channel of its SMU associated with it, the pulsed monitor; both timing inspectors,
		/// timing and trigger; prints and returns what was read.
		/// </summary>
		public static IQualifiedDouble[] MeasureMultiPulse(ISetupContext context, MultiChannelBiasSetup bias, MultiChannelIvPulseSetup pulse)
		{
			MultiChannelPortSetup ports = new MultiChannelPortSetup(context);
			MultiChannelIvSweepMonitorSetup monitor = new MultiChannelIvSweepMonitorSetup(context);
			monitor.Mode = MultiChannelIvSweepMonitorSetup.Modes.Pulsed;
			for (int i = 0; i < bias.Sequence.Count; i++)
			{
				SmuIvBiasSetup source = (SmuIvBiasSetup)bias.Sequence[i];
				SmuIvPulseChannelSetup channel = pulse.Sequence[pulse.Sequence.IndexOf(source.SmuDscr)];
				ports.Add(source.SmuDscr);
				source.VBias.Associate((SmuVPulseChannelSetup)channel.Pulse);
				monitor.Sequence.Add(source.SmuDscr);
				Console.WriteLine(source.SmuDscr + ": " + Show(channel.Pulse.PulseBase) + " -> " + Show(source.VBias.Source) + " V, delay " + Show(channel.Pulse.DelayTime) + " s, width " + Show(channel.Pulse.Duration) + " s");
			}
			AdcSetup adc = new AdcSetup(context);
			SmuPulsePeakTimingInspector.Inspect(context, pulse);
			SmuPulseApertureTimingInspector.Inspect(context, adc.HsAdc, pulse);
			Console.WriteLine("period " + Show(pulse.Period) + " s, measurement delay " + Show(pulse.MeasurementDelayTime) + ", averaging " + Show(pulse.PulseAveragingCount) + ", aperture " + adc.HsAdc.EquivalentApertureTime + " s");

			ports.SetUp();
			bias.SetUp();
			pulse.SetUp();
			return TriggerAndRead(context, bias, monitor, adc, delegate { monitor.ApplyTriggerCount(1); new IvSweepTimingSetup(context).ApplyTo(bias, monitor, pulse, adc); });
		}

		/// <summary>
		/// Sets up the monitor and the ADC, counts one trigger of the biases, lets the caller count
		/// the monitor's and apply the timing, triggers once and reads the measured data the bias
		/// setups name; prints and returns it.
		/// </summary>
		private static IQualifiedDouble[] TriggerAndRead(ISetupContext context, MultiChannelBiasSetup bias, MultiChannelMonitorSetup monitor, AdcSetup adc, Action countAndTime)
		{
			DatumDescriptorSet data = new DatumDescriptorSet();
			bias.CollectData(data);
			DataFmtIEEE754Reader reader = (DataFmtIEEE754Reader)monitor.SelectData(data);
			monitor.SetUp();
			adc.SetMonitorChannels(monitor.Sequence.GetMonitoredChannels());
			adc.SetUp();
			bias.ApplyTriggerCount(1);
			countAndTime();
			new InternalTrigger(context).Trigger(true, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());
			IQualifiedDouble[] values = new IQualifiedDouble[reader.DatumDscrs.Count];
			reader.Read(5000, values, 0);
			for (int i = 0; i < values.Length; i++)
			{
				Console.WriteLine("measured " + reader.DatumDscrs[i].Name + " = " + Show(values[i]));
			}
			return values;
		}

		/// <summary>
		/// Sets the period and the width of a one-channel pulse, the width first when it fits the
		/// current period (the setup keeps the width below the period after every change).
		/// </summary>
		private static void SetTiming(SmuPulseSetup pulse, double period, double width)
		{
			if (width < pulse.Period.Value)
			{
				pulse.Duration = new FullScaleQualifiedDouble(width);
			}
			pulse.Period = new FullScaleQualifiedDouble(period);
			pulse.Duration = new FullScaleQualifiedDouble(width);
		}
		#endregion
	}
}
