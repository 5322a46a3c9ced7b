/*
 * Checks that setups survive Program.Save followed by Program.Load. Each test builds setups,
 * passes them through RoundTrip, and compares the restored types and values with what was built;
 * the online test also compares measured rows and device commands. RoundTrip writes XML to a
 * string, loads it into a new UnitConfiguration and setups, builds a SetupContext over that
 * configuration and the session's control units, and runs PresetGlobal before each setup's Preset.
 * It also asserts that the restored setups keep the runtime types and order of the saved ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.DalroVik.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Setups saved as XML by the example and restored from it (deserialized, preset on a
	/// context over the restored unit configuration) keep their values and measure the same data.
	/// </summary>
	public class XmlJobsTests
	{
		[Fact]
		public void StaircaseSweepRestoresPrimarySynchronousAndSecondaryValues()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// A voltage log double sweep from 0.01 to 1 V on SMU1, with SMU2 synchronous at ratio
			// 2, offset 0.1 and compliance 0.03.
			IvSweepSourceSetup voltage = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0.01, 1, 5, "LOG10", "DOUBLE", 0.02);
			SmuPrimarySweepSetup primary = voltage.Primary.Sweep;
			primary.Synchronous.SmuDscr = smus[1];
			primary.Synchronous.Enabled = true;
			primary.Synchronous.Ratio = new QualifiedDouble(2);
			primary.Synchronous.Offset = new QualifiedDouble(0.1);
			primary.Synchronous.Compliance = new QualifiedDouble(0.03);
			// The secondary is switched to ISweep, so it restores as SmuSecondaryISweepSetup: 3
			// steps from 1E-4 A by 2E-4 A with compliance 4, on SMU2.
			voltage.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.ISweep;
			voltage.Secondary.Sweep.Enabled = true;
			voltage.Secondary.Sweep.Count = 3;
			voltage.Secondary.Sweep.Start = new QualifiedDouble(1E-4);
			voltage.Secondary.Sweep.StepWidth = new QualifiedDouble(2E-4);
			voltage.Secondary.Sweep.Compliance = new QualifiedDouble(4);
			// The SMUs are swapped here, so SMU2 sweeps current linearly. Nothing else is enabled,
			// and the restored setup must show neither synchronous nor secondary sweep.
			IvSweepSourceSetup current = Program.BuildStaircaseSweep(session.Context, smus[1], smus[0], false, 1E-4, 1E-3, 4, "LINEAR", "SINGLE", 5);

			Setup[] restored = RoundTrip(session, voltage, current);
			SmuPrimarySweepSetup v = ((IvSweepSourceSetup)restored[0]).Primary.Sweep;
			Assert.IsType<SmuPrimaryVSweepSetup>(v);
			// Values are compared as object arrays so one assert covers names, doubles and counts.
			// StepCount.Value is a double, hence 21.0.
			Assert.Equal(new object[] { "SMU1", "DOUBLE", "LOG10", 0.01, 1.0, 21.0, 0.02 }, new object[] { v.SmuDscr.ToString(), v.Locus.Name, v.Scale.Name, v.Start.Value, v.Stop.Value, v.StepCount.Value, v.Compliance.Value });
			Assert.Equal(new object[] { true, "SMU2", 2.0, 0.1, 0.03 }, new object[] { v.Synchronous.Enabled, v.Synchronous.SmuDscr.ToString(), v.Synchronous.Ratio.Value, v.Synchronous.Offset.Value, v.Synchronous.Compliance.Value });
			SmuSecondarySweepSetup s = ((IvSweepSourceSetup)restored[0]).Secondary.Sweep;
			Assert.IsType<SmuSecondaryISweepSetup>(s);
			Assert.Equal(new object[] { true, "SMU2", 3, 1E-4, 2E-4, 4.0 }, new object[] { s.Enabled, s.SmuDscr.ToString(), s.Count, s.Start.Value, s.StepWidth.Value, s.Compliance.Value });
			SmuPrimarySweepSetup i = ((IvSweepSourceSetup)restored[1]).Primary.Sweep;
			Assert.IsType<SmuPrimaryISweepSetup>(i);
			Assert.Equal(new object[] { "SMU2", "SINGLE", 1E-4, 1E-3, 4.0, 5.0, false }, new object[] { i.SmuDscr.ToString(), i.Locus.Name, i.Start.Value, i.Stop.Value, i.StepCount.Value, i.Compliance.Value, i.Synchronous.Enabled });
			Assert.False(((IvSweepSourceSetup)restored[1]).Secondary.Sweep.Enabled);
		}

		[Fact]
		public void MultiChannelSweepRestoresItsChannelsAndOptions()
		{
			Session session = Session.Open("B2912A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// Built directly on a virtual SMU descriptor rather than through the example builder.
			MultiChannelIvSweepSourceSetup source = new MultiChannelIvSweepSourceSetup(session.Context, SmuDescriptor.CreateVirtual());
			SmuIvSweepRangeSetup v = source.Primary.Sequence.Add(smus[0]);
			v.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
			v.Sweep.Start = new QualifiedDouble(1);
			v.Sweep.Stop = new QualifiedDouble(3);
			v.Sweep.Compliance = new QualifiedDouble(0.02);
			// SMU2 keeps its default sweep kind, which restores as ISweep, while SMU1 was switched
			// to VSweep.
			SmuIvSweepRangeSetup i = source.Primary.Sequence.Add(smus[1]);
			i.Sweep.Start = new QualifiedDouble(2E-6);
			i.Sweep.Stop = new QualifiedDouble(4E-6);
			i.Sweep.Compliance = new QualifiedDouble(6);
			source.Primary.Locus = SweepMode.DoubleLocus;
			// A double locus of 7 steps restores with SampleCount 14. StopConditions[1] restores
			// under the name "STOP ANY ABNORMAL".
			source.Primary.StepCount = 7;
			source.Primary.StopCondition = source.Primary.StopConditions[1];
			source.Primary.PostOutput = PostSweepOutput.StopValue;
			source.Primary.BiasRetention = Switch.On;

			PrimaryMultiChannelIvSweepSetup primary = ((MultiChannelIvSweepSourceSetup)RoundTrip(session, source)[0]).Primary;
			Assert.Equal(new object[] { "DOUBLE", "LINEAR", 7, 14, "STOP ANY ABNORMAL", "STOP", "ON" }, new object[] { primary.Locus.Name, primary.Scale.Name, primary.StepCount, primary.SampleCount, primary.StopCondition.Name, primary.PostOutput.Name, primary.BiasRetention.Name });
			Assert.Equal(2, primary.Sequence.Count);
			SmuIvSweepRangeSetup rv = primary.Sequence[0], ri = primary.Sequence[1];
			Assert.Equal(new object[] { "SMU1", SmuIvSweepRangeSetup.SetupSwitch.VSweep, 1.0, 3.0, 0.02 }, new object[] { rv.SmuDscr.ToString(), rv.Effective, rv.Sweep.Start.Value, rv.Sweep.Stop.Value, rv.Sweep.Compliance.Value });
			Assert.Equal(new object[] { "SMU2", SmuIvSweepRangeSetup.SetupSwitch.ISweep, 2E-6, 4E-6, 6.0 }, new object[] { ri.SmuDscr.ToString(), ri.Effective, ri.Sweep.Start.Value, ri.Sweep.Stop.Value, ri.Sweep.Compliance.Value });
		}

		[Fact]
		public void MultiChannelPulseRestoresTimingAndTheBasesItsBiasesCarry()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// Each row is {pulse base, pulse source, delay time, duration} for one SMU, as the
			// loop below reads it back.
			double[][] channels = { new double[] { 0.2, 1, 0, 0.003 }, new double[] { 0.4, 2, 0.001, 0.002 } };
			MultiChannelBiasSetup bias;
			MultiChannelIvPulseSetup pulse;
			// The remaining arguments are compliance 0.05, period 0.02, measurement delay 0.0005
			// and averaging count 3.
			Program.BuildMultiPulse(session.Context, smus, channels, 0.05, 0.02, 0.0005, 3, out bias, out pulse);

			Setup[] restored = RoundTrip(session, bias, pulse);
			MultiChannelBiasSetup rb = (MultiChannelBiasSetup)restored[0];
			MultiChannelIvPulseSetup rp = (MultiChannelIvPulseSetup)restored[1];
			Assert.Equal(new[] { 0.02, 0.0005, 3 }, new[] { rp.Period.Value, rp.MeasurementDelayTime.Value, rp.PulseAveragingCount.Value });
			for (int n = 0; n < 2; n++)
			{
				SmuIvBiasSetup source = (SmuIvBiasSetup)rb.Sequence[n];
				SmuIvPulseChannelSetup channel = rp.Sequence[n];
				// The base lives in the pulsed bias; the host associates the channel with it again.
				Assert.True(source.VBias.Associate((SmuVPulseChannelSetup)channel.Pulse));
				// Each restored bias carries the pulse source and compliance and is flagged
				// MultiChannelPulsed. The channel holds the base, delay and duration.
				Assert.Equal(new object[] { smus[n].ToString(), true, channels[n][1], 0.05 }, new object[] { source.SmuDscr.ToString(), source.VBias.MultiChannelPulsed, source.VBias.Source.Value, source.VBias.Compliance.Value });
				Assert.Equal(new object[] { smus[n].ToString(), channels[n][0], channels[n][2], channels[n][3] }, new object[] { channel.Pulse.SmuDscr.ToString(), channel.Pulse.PulseBase.Value, channel.Pulse.DelayTime.Value, channel.Pulse.Duration.Value });
			}
		}

		[Fact]
		public void BiasRestoresEachChannelsModeSourceAndCompliance()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			SmuIvBiasSetup v = (SmuIvBiasSetup)bias.Sequence.Add(smus[0]);
			// SMU1 is switched to voltage bias. SMU2 keeps its default, which restores as "I",
			// with Dependent set.
			v.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			v.Bias.Source = new QualifiedDouble(2.5);
			v.Bias.Compliance = new QualifiedDouble(0.05);
			SmuIvBiasSetup i = (SmuIvBiasSetup)bias.Sequence.Add(smus[1]);
			i.Bias.Source = new QualifiedDouble(-1E-3);
			i.Bias.Compliance = new QualifiedDouble(7);
			i.Dependent = true;

			BiasSetupSequence restored = ((MultiChannelBiasSetup)RoundTrip(session, bias)[0]).Sequence;
			Assert.Equal(2, restored.Count);
			SmuIvBiasSetup rv = (SmuIvBiasSetup)restored[0], ri = (SmuIvBiasSetup)restored[1];
			Assert.Equal(new object[] { "SMU1", "V", 2.5, 0.05, false }, new object[] { rv.SmuDscr.ToString(), rv.SourceMode.Name, rv.Bias.Source.Value, rv.Bias.Compliance.Value, rv.Dependent });
			Assert.Equal(new object[] { "SMU2", "I", -1E-3, 7.0, true }, new object[] { ri.SmuDscr.ToString(), ri.SourceMode.Name, ri.Bias.Source.Value, ri.Bias.Compliance.Value, ri.Dependent });
		}

		[Fact]
		public void ConfigurationAndListSweepRestoreTheirValues()
		{
			Session session = Session.Open("B2912A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// SMU1 forces the voltage list 0.1, 0.2, 0.3 with compliance 0.01, and SMU2 the
			// current list 1E-3, 2E-3 with compliance 5. The first descriptor, SMU2, comes back as
			// the secondary's SMU.
			IvListSweepSourceSetup list = Program.BuildListSweep(session.Context, smus[1], new[] { smus[0], smus[1] }, new[] { new[] { 0.1, 0.2, 0.3 }, new[] { 1E-3, 2E-3 } }, new[] { true, false }, new[] { 0.01, 5.0 });
			list.Primary.Sequence[1].Sweep.PulseBiased = true;
			list.Primary.StopCondition = list.Primary.StopConditions[1];
			list.Primary.PostOutput = PostSweepOutput.StartValue;
			list.Primary.BiasRetention = Switch.On;
			// The secondary is swapped to its voltage instance, with a one-column source table of
			// 0 and 0.5 and a default of 0.
			list.Secondary.Sweep = list.Secondary.VSweep;
			list.Secondary.Sweep.Enabled = true;
			list.Secondary.Sweep.Sources = new QualifiedDoubleTable(new[] { 0, 0.5 }, new QualifiedDouble(0));
			list.Secondary.Sweep.Compliance = new QualifiedDouble(0.02);
			list.IndexName = "index";
			StringWriter text = new StringWriter();
			// Saved and loaded here rather than through RoundTrip, so the name Load returns and
			// the restored configuration can be checked too.
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				Program.Save(writer, "listsweep", session.Configuration, list);
			}
			UnitConfiguration configuration;
			Setup[] setups;
			Assert.Equal("listsweep", Program.Load(XmlReader.Create(new StringReader(text.ToString())), out configuration, out setups));
			Assert.Equal(session.Configuration.SlotConfiguration, configuration.SlotConfiguration);
			// SMU channel numbers are compared in order, not only the slot configuration.
			Assert.Equal(session.Configuration.GetSmus().Select(smu => smu.Channel.Number), configuration.GetSmus().Select(smu => smu.Channel.Number));
			IvListSweepSourceSetup restored = Assert.IsType<IvListSweepSourceSetup>(setups.Single());
			Assert.Equal(new object[] { 2, "STOP ANY ABNORMAL", "START", "ON", "index" }, new object[] { restored.Primary.Sequence.Count, restored.Primary.StopCondition.Name, restored.Primary.PostOutput.Name, restored.Primary.BiasRetention.Name, restored.IndexName });
			SmuListSweepSetup v = restored.Primary.Sequence[0].Sweep, i = restored.Primary.Sequence[1].Sweep;
			Assert.IsType<SmuVListSweepSetup>(v);
			Assert.Equal(new object[] { "SMU1", 0.01, false }, new object[] { v.SmuDscr.ToString(), v.Compliance.Value, v.PulseBiased });
			Assert.Equal(new[] { 0.1, 0.2, 0.3 }, v.Sources[0]);
			Assert.IsType<SmuIListSweepSetup>(i);
			Assert.Equal(new object[] { "SMU2", 5.0, true }, new object[] { i.SmuDscr.ToString(), i.Compliance.Value, i.PulseBiased });
			Assert.Equal(new[] { 1E-3, 2E-3 }, i.Sources[0]);
			SmuSecondaryListSweepSetup s = restored.Secondary.Sweep;
			Assert.IsType<SmuSecondaryVListSweepSetup>(s);
			Assert.Equal(new object[] { true, "SMU2", 0.02 }, new object[] { s.Enabled, s.SmuDscr.ToString(), s.Compliance.Value });
			Assert.Equal(new[] { 0, 0.5 }, s.Sources[0]);
		}

		[Fact]
		public void RestoredSweepsMeasureTheSameDataAsTheSavedOnesOnline()
		{
			// Both sessions are opened with the same argument of 500, matching the 500 ohm loads
			// the comments below use. Identical rows and identical received command lists show
			// that restored setups drive the device exactly as the originals did.
			Session original = Session.Open("B2902A", false, 500);
			SmuDescriptorSet smus = original.Configuration.Map.GetSmuDescriptors();
			// A double current sweep of 4 points gives 8 rows, with SMU2 following at half the
			// current.
			IvSweepSourceSetup source = Program.BuildStaircaseSweep(original.Context, smus[0], smus[1], false, 1E-4, 1E-3, 4, "LINEAR", "DOUBLE", 5);
			source.Primary.Sweep.Synchronous.SmuDscr = smus[1];
			source.Primary.Sweep.Synchronous.Enabled = true;
			source.Primary.Sweep.Synchronous.Ratio = new QualifiedDouble(0.5);
			DataFmtIEEE754Reader reader;
			List<IQualifiedDouble[]> expected = Program.MeasureStaircaseSweep(original.Context, source, new SmuIvPulseSetup(original.Context, smus[0]), 0, 0, out reader);
			// SMU1 runs 0.1, 0.3, 0.2 V at each of the secondary's 0 and 1 V on SMU2: 3 × 2 = 6
			// rows.
			IvListSweepSourceSetup list = Program.BuildListSweep(original.Context, smus[1], new[] { smus[0] }, new[] { new[] { 0.1, 0.3, 0.2 } }, new[] { true }, new[] { 0.01 });
			list.Secondary.Sweep = list.Secondary.VSweep;
			list.Secondary.Sweep.Enabled = true;
			list.Secondary.Sweep.Sources = new QualifiedDoubleTable(new[] { 0, 1.0 }, new QualifiedDouble(0));
			list.Secondary.Sweep.Compliance = new QualifiedDouble(0.01);
			List<IQualifiedDouble[]> expectedList = MeasureList(original.Context, list);

			Session again = Session.Open("B2902A", false, 500);
			SetupContext context;
			Setup[] restored = RoundTrip(again, out context, source, list);
			List<IQualifiedDouble[]> rows = Program.MeasureStaircaseSweep(context, (IvSweepSourceSetup)restored[0], new SmuIvPulseSetup(context, smus[0]), 0, 0, out reader);
			Assert.Equal(8, rows.Count);
			Assert.Equal(expected.Select(row => row.Select(value => value.Value)), rows.Select(row => row.Select(value => value.Value)));
			// At the turn of the double sweep SMU2 follows at half of 1 mA, across 500 ohms.
			Assert.Equal(0.5E-3 * 500, rows[3][rows[3].Length - 1].Value, 9);
			rows = MeasureList(context, (IvListSweepSourceSetup)restored[1]);
			Assert.Equal(6, rows.Count);
			Assert.Equal(expectedList.Select(row => row.Select(value => value.Value)), rows.Select(row => row.Select(value => value.Value)));
			// The last point: 0.2 V on SMU1 with the secondary 1 V on SMU2, across 500 ohms each.
			Assert.Equal(new[] { 0.2, 1, 0.2 / 500, 1.0 / 500 }, rows[5].Select(value => value.Value));
			// The whole ordered command history of each device must match, not only the final
			// state.
			Assert.Equal(original.Device.Received, again.Device.Received);
		}

		/// <summary>
		/// Measures a list sweep as the listsweep job does, with all the data its source collects.
		/// </summary>
		private static List<IQualifiedDouble[]> MeasureList(ISetupContext context, IvListSweepSourceSetup list)
		{
			string[] columns;
			// Passes null as the last setup, and the column names from out are discarded.
			return Program.MeasureListSweep(context, list, new IvListSweepMonitorSetup(context), new IvListSweepTimingSetup(context), new MultiChannelIvPulseSetup(context), null, out columns);
		}

		/// <summary>
		/// Saves the setups as the example does, loads them and presets them as its load does:
		/// on a context over the restored unit configuration and the session's control units.
		/// </summary>
		private static Setup[] RoundTrip(Session session, params Setup[] setups)
		{
			SetupContext context;
			return RoundTrip(session, out context, setups);
		}

		/// <summary>
		/// The context is returned so the online test can measure on the same context the restored
		/// setups were preset on.
		/// </summary>
		private static Setup[] RoundTrip(Session session, out SetupContext context, params Setup[] setups)
		{
			StringWriter text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				Program.Save(writer, "test", session.Configuration, setups);
			}
			UnitConfiguration configuration;
			Setup[] restored;
			Program.Load(XmlReader.Create(new StringReader(text.ToString())), out configuration, out restored);
			// The matrix part of the context is filled with a context over an empty
			// MatrixConfiguration.
			context = new SetupContext(configuration, session.Context.Cuios, new MatrixSetupContext(new MatrixConfiguration()));
			// PresetGlobal on the new context runs before any individual Preset.
			Setup.PresetGlobal(context);
			foreach (Setup setup in restored) setup.Preset(context);
			Assert.Equal(setups.Select(setup => setup.GetType()), restored.Select(setup => setup.GetType()));
			return restored;
		}
	}
}
