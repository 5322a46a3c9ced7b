/*
 * Drives the example's staircase sweep on a B2902A session. Program.BuildStaircaseSweep returns an
 * IvSweepSourceSetup that each test adjusts (synchronous SMU, secondary sweep, pulsing, locus),
 * then either sets up directly or passes to Program.MeasureStaircaseSweep, which returns the rows
 * and the reader it used. Online rows are checked against loads where current is the voltage over
 * 1000, and the received commands confirm the programmed levels. Series reads source values from a
 * setup's generators without measuring, and Near is an inclusive tolerance check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The staircase sweep on one SMU, its trigger and reader, and the source
	/// series of the data display, as the example joins them.
	/// </summary>
	public class SweepJobsTests
	{
		[Fact]
		public void VoltageSweepWithSynchronousSmuMeasuresBothProgrammedSweeps()
		{
			Session session = Session.Open("B2902A", false, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// SMU1 sweeps voltage (true) from 0 to 1 in 5 linear single points with compliance
			// 0.01.
			IvSweepSourceSetup source = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 1, 5, "LINEAR", "SINGLE", 0.01);
			SmuSynchronousSweepSetup sync = source.Primary.Sweep.Synchronous;
			sync.SmuDscr = smus[1];
			sync.Enabled = true;
			// SMU2 follows as 2 × V1 + 0.1. At the last point V1 = 1 V gives 2.1 V, the stop value
			// SMU2 receives.
			sync.Ratio = new QualifiedDouble(2);
			sync.Offset = new QualifiedDouble(0.1);
			DataFmtIEEE754Reader reader;
			List<IQualifiedDouble[]> rows = Program.MeasureStaircaseSweep(session.Context, source, new SmuIvPulseSetup(session.Context, smus[0]), 0, 0, out reader);

			// Columns: V1, V2 (source), t, I1, I2 (measured).
			Assert.Equal(5, rows.Count);
			for (int i = 0; i < rows.Count; i++)
			{
				// The step is (1 − 0) / (5 − 1) = 0.25 V, so i = 2 gives V1 = 0.5 and V2 = 1.1.
				double v1 = 0.25 * i, v2 = 0.1 + 2 * v1;
				Near(v1, rows[i][0].Value, 1E-9);
				Near(v2, rows[i][1].Value, 1E-9);
				Near(v1 / 1000, rows[i][3].Value, 1E-12);
				Near(v2 / 1000, rows[i][4].Value, 1E-12);
			}
			Assert.Contains(":SOUR1:VOLT:POIN 5", session.Device.Received);
			Assert.Contains(":SOUR2:VOLT:STOP 2.1", session.Device.Received);
			// After the last row the reader returns −1.
			Assert.Equal(-1, reader.Read(1000, new IQualifiedDouble[reader.DatumDscrs.Count], 0));
		}

		[Fact]
		public void CurrentSweepIsMeasuredAtEachSecondaryStep()
		{
			Session session = Session.Open("B2902A", false, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// A current sweep from 1E-4 to 1E-3 A in 4 points steps by 3E-4 A, with compliance 5.
			IvSweepSourceSetup source = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], false, 1E-4, 1E-3, 4, "LINEAR", "SINGLE", 5);
			source.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.ISweep;
			SmuSecondarySweepSetup secondary = source.Secondary.Sweep;
			secondary.Enabled = true;
			// Two secondary levels, 1E-4 and 3E-4 A. The whole primary sweep runs at each, giving
			// 4 × 2 = 8 rows. For example k = 5 gives i1 = 4E-4 and i2 = 3E-4.
			secondary.Count = 2;
			secondary.Start = new QualifiedDouble(1E-4);
			secondary.StepWidth = new QualifiedDouble(2E-4);
			secondary.Compliance = new QualifiedDouble(5);
			DataFmtIEEE754Reader reader;
			List<IQualifiedDouble[]> rows = Program.MeasureStaircaseSweep(session.Context, source, new SmuIvPulseSetup(session.Context, smus[0]), 0, 0, out reader);

			// Columns: I1, I2 (source), t, V1, V2 (measured).
			Assert.Equal(8, rows.Count);
			for (int k = 0; k < rows.Count; k++)
			{
				double i1 = 1E-4 + 3E-4 * (k % 4), i2 = 1E-4 + 2E-4 * (k / 4);
				Near(i1, rows[k][0].Value, 1E-12);
				Near(i2, rows[k][1].Value, 1E-12);
				Near(i1 * 1000, rows[k][3].Value, 1E-9);
				Near(i2 * 1000, rows[k][4].Value, 1E-9);
			}
			// The second secondary level goes out as SMU2's immediate current.
			Assert.Contains(":SOUR2:CURR 0.0003", session.Device.Received);
		}

		[Fact]
		public void SweepRefusesLogThroughZeroValuesBeyondTheSmuAndTooSmallSteps()
		{
			Session session = Session.Open("B2902A", false, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// Value limits throw while building: 300 V and 5 A. Log polarity and too small a step
			// throw only at SetUp: −1 to 1 crosses zero, and 101 points over 1E-6 V are too close
			// together.
			Assert.Throws<SmuLogSweepPolarityException>(() => Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, -1, 1, 5, "LOG10", "SINGLE", 0.01).SetUp());
			Assert.Throws<SmuVSrcOutOfRangeException>(() => Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 300, 5, "LINEAR", "SINGLE", 0.01));
			Assert.Throws<SmuISrcOutOfRangeException>(() => Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], false, 0, 5, 5, "LINEAR", "SINGLE", 5));
			Assert.Throws<TooSmallStepWidthForPrimarySweepException>(() => Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 1E-6, 101, "LINEAR", "SINGLE", 0.01).SetUp());
		}

		[Fact]
		public void SynchronousListsOfOneFrameAreBothWritten()
		{
			Session session = Session.Open("B2902A", false, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			IvSweepSourceSetup current = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], false, 1E-4, 1E-3, 4, "LINEAR", "SINGLE", 5);
			IvSweepSourceSetup pulsed = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 1, 3, "LINEAR", "SINGLE", 0.01);
			// With ratio 2, a 1 mA current stop gives SMU2 a 2 mA stop, and a 1 V voltage stop
			// gives 2 V. Pulsing the voltage sweep sets SMU1's pulse shape.
			pulsed.Primary.Sweep.PrimaryPulsed = true;
			foreach (IvSweepSourceSetup source in new[] { current, pulsed })
			{
				source.Primary.Sweep.Synchronous.SmuDscr = smus[1];
				source.Primary.Sweep.Synchronous.Enabled = true;
				source.Primary.Sweep.Synchronous.Ratio = new QualifiedDouble(2);
				source.SetUp();
			}
			Assert.Contains(":SOUR1:CURR:STOP 0.001", session.Device.Received);
			Assert.Contains(":SOUR2:CURR:STOP 0.002", session.Device.Received);
			Assert.Contains(":SOUR1:FUNC:SHAP PULS", session.Device.Received);
			Assert.Contains(":SOUR2:VOLT:STOP 2", session.Device.Received);
		}

		[Fact]
		public void PulsedCurrentSweepsKeepTheLogScaleAndTakeVoltageCompliances()
		{
			Session session = Session.Open("B2902A", false, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			IvSweepSourceSetup log = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], false, 1E-4, 1E-3, 3, "LOG10", "SINGLE", 5);
			log.Primary.Sweep.PrimaryPulsed = true;
			// A pulsed log sweep keeps the log spacing, and the double locus reaches the device as
			// DOUB.
			log.Primary.Sweep.Locus = SweepMode.DoubleLocus;
			log.SetUp();
			Assert.Contains(":SOUR1:SWE:SPAC LOG", session.Device.Received);
			Assert.Contains(":SOUR1:SWE:STA DOUB", session.Device.Received);

			IvSweepSourceSetup synchronous = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], false, 1E-4, 1E-3, 4, "LINEAR", "SINGLE", 5);
			synchronous.Primary.Sweep.Synchronous.SmuDscr = smus[1];
			synchronous.Primary.Sweep.Synchronous.Enabled = true;
			synchronous.Primary.Sweep.SynchronousPulsed = true;
			synchronous.Primary.Sweep.Synchronous.Compliance = new QualifiedDouble(20);
			synchronous.SetUp();
			// The synchronous current sweep's compliance of 20 is sent as a voltage protection.
			// The check matches the ending only, not which channel carries it.
			Assert.Contains(session.Device.Received, m => m.EndsWith(":VOLT:PROT 20"));
		}

		[Fact]
		public void TriggerAndReaderRunOfflineAndAbortClearsAPendingReply()
		{
			Session offline = Session.Open("B2902A", true, 1000);
			SmuDescriptorSet smus = offline.Configuration.Map.GetSmuDescriptors();
			IvSweepSourceSetup source = Program.BuildStaircaseSweep(offline.Context, smus[0], smus[1], true, 0, 1, 5, "LINEAR", "SINGLE", 0.01);
			DataFmtIEEE754Reader reader;
			List<IQualifiedDouble[]> rows = Program.MeasureStaircaseSweep(offline.Context, source, new SmuIvPulseSetup(offline.Context, smus[0]), 0, 0, out reader);
			Assert.Equal(5, rows.Count);
			// NullControlUnitIO measures through its 1 MOhm dummy resistor.
			Near(1 / 1E6, rows[4][2].Value, 1E-12);
			Assert.Equal(-1, reader.Read(1000, new IQualifiedDouble[reader.DatumDscrs.Count], 0));

			Session online = Session.Open("B2902A", false, 1000);
			// The query is written but its reply is never read. Abort clears it, so the next *OPC?
			// reads "1".
			online.Cuio.Write(new StatOperCondQ());
			new InternalTrigger(online.Context).Abort();
			Assert.Equal("1", online.Cuio.QueryAsString(new OpcQ(), 1000));
		}

		[Fact]
		public void GeneratedSourceSeriesEqualTheProgrammedSweeps()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			IvSweepSourceSetup log = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0.01, 1, 21, "LOG10", "SINGLE", 0.01);
			double[] series = Series(log, 0, 21);
			// 21 log points from 0.01 to 1 span two decades at 10 per decade, so point i is 0.01 ×
			// 10^(i/10); i = 10 gives 0.1.
			for (int i = 0; i < series.Length; i++) Near(0.01 * Math.Pow(10, i / 10.0), series[i], 1E-5);

			IvSweepSourceSetup twice = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 1, 3, "LINEAR", "DOUBLE", 0.01);
			Assert.Equal(6, twice.Primary.Sweep.SampleCount);
			// A double sweep of 3 points gives 6 samples, going up 0, 0.5, 1 and back down.
			Assert.Equal(new[] { 0, 0.5, 1, 1, 0.5, 0 }, Series(twice, 0, 6));

			IvSweepSourceSetup stepped = Program.BuildStaircaseSweep(session.Context, smus[0], smus[1], true, 0, 1, 3, "LINEAR", "SINGLE", 0.01);
			stepped.Secondary.Effective = SecondaryIvSweepSetup.SetupSwitch.VSweep;
			stepped.Secondary.Sweep.Enabled = true;
			stepped.Secondary.Sweep.Count = 3;
			stepped.Secondary.Sweep.StepWidth = new QualifiedDouble(0.5);
			// Column 1 holds the secondary level. Three steps of 0.5 from 0 each repeat across the
			// 3 primary points, giving 9 values.
			Assert.Equal(new[] { 0, 0, 0, 0.5, 0.5, 0.5, 1, 1, 1 }, Series(stepped, 1, 9));
		}

		/// <summary>
		/// The first count values the generator of the given column of a source setup's data gives.
		/// </summary>
		private static double[] Series(IvSweepSourceSetup source, int column, int count)
		{
			// CollectData and SelectData use the same set. Each Generate call on the chosen
			// generator yields the next value in sweep order.
			DatumDescriptorSet data = new DatumDescriptorSet();
			source.CollectData(data);
			ChannelDataGenerator generator = ((ChannelDataGeneratorSet)source.SelectData(data))[column];
			return Enumerable.Range(0, count).Select(i => generator.Generate().Value).ToArray();
		}

		private static void Near(double expected, double actual, double tolerance)
		{
			Assert.InRange(actual, expected - tolerance, expected + tolerance);
		}
	}
}
