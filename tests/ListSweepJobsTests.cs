/*
 * Tests that build list sweeps with the example's BuildListSweep and run them with
 * MeasureListSweep, checking the column names, the measured rows, the commands sent and the
 * exceptions raised for bad lists. Measure builds the sweep through Build and can add a secondary
 * voltage list with 0.01 compliance. It then runs the sweep with fresh monitor, timing and pulse
 * setups. Build maps list i to the session's i-th SMU and passes smus[1] as the secondary SMU, so
 * a secondary list always lands on SMU2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The list sweep, built and run as the example joins the classes, and the values it refuses.
	/// </summary>
	public class ListSweepJobsTests
	{
		[Fact]
		public void ListSweepMeasuresEachListPointOnOneAndTwoChannelsOnlineAndOffline()
		{
			Session session = Session.Open("B2902A", false, 1000);
			string[] columns;
			// Load 1000 gives I = V / 1000, for example 0.5 V gives 5e-4 A; the list goes out as
			// one comma-joined command, and the acquire count is its length, 4.
			List<IQualifiedDouble[]> rows = Measure(session, new[] { new[] { 0.1, 0.5, -0.2, 1.0 } }, new[] { true }, null, null, out columns);
			Assert.Equal(new[] { "V1 (source)", "I1 (measured)" }, columns);
			Assert.Equal(new[] { 0.1, 0.5, -0.2, 1.0 }, rows.Select(r => r[0].Value));
			Assert.Equal(new[] { 1e-4, 5e-4, -2e-4, 1e-3 }, rows.Select(r => Math.Round(r[1].Value, 9)));
			Assert.Contains(":SOUR1:LIST:VOLT 0.1,0.5,-0.2,1", session.Device.Received);
			Assert.Contains(":TRIG1:ACQ:COUN 4", session.Device.Received);

			session = Session.Open("B2902A", false, 2000);
			// Load 2000: SMU1's 0, 1 and 2 V give 0, 5e-4 and 1e-3 A, and SMU2's 1, -2 and 3 mA
			// give 2, -4 and 6 V; source columns come before measured ones.
			rows = Measure(session, new[] { new[] { 0.0, 1.0, 2.0 }, new[] { 1e-3, -2e-3, 3e-3 } }, new[] { true, false }, null, null, out columns);
			Assert.Equal(new[] { "V1 (source)", "I2 (source)", "I1 (measured)", "V2 (measured)" }, columns);
			Assert.Equal(new[] { 0.0, 5e-4, 1e-3 }, rows.Select(r => Math.Round(r[2].Value, 9)));
			Assert.Equal(new[] { 2.0, -4.0, 6.0 }, rows.Select(r => Math.Round(r[3].Value, 9)));
			// A first error-queue field of "0" means the instrument logged no command error.
			Assert.Equal("0", session.Cuio.QueryCsvAsStringArray(new Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics.SystErrQ(), 1000)[0]);

			// Offline the code's own simulation holds one level, the first list point, through 1 MOhm.
			rows = Measure(Session.Open("B2902A", true, 1000), new[] { new[] { 2.0, 0.5 } }, new[] { true }, null, null, out columns);
			Assert.Equal(new[] { 2.0, 0.5 }, rows.Select(r => r[0].Value));
			Assert.All(rows, r => Assert.Equal(2e-6, r[1].Value, 9));
		}

		[Fact]
		public void SecondaryListRepeatsThePrimaryListForEachOfItsValues()
		{
			Session session = Session.Open("B2902A", false, 1000);
			string[] columns;
			// Each secondary value (0.5, 1, 3 V on SMU2) is held while the primary list 1, 2 runs,
			// giving 3 × 2 = 6 rows; SMU2's current is its voltage / 1000, and the last secondary
			// level sent is 3 V.
			List<IQualifiedDouble[]> rows = Measure(session, new[] { new[] { 1.0, 2.0 } }, new[] { true }, new[] { 0.5, 1.0, 3.0 }, null, out columns);
			Assert.Equal(new[] { "V1 (source)", "V2 (source)", "I1 (measured)", "I2 (measured)" }, columns);
			Assert.Equal(new[] { 1.0, 2.0, 1.0, 2.0, 1.0, 2.0 }, rows.Select(r => r[0].Value));
			Assert.Equal(new[] { 0.5, 0.5, 1.0, 1.0, 3.0, 3.0 }, rows.Select(r => r[1].Value));
			Assert.Equal(new[] { 5e-4, 5e-4, 1e-3, 1e-3, 3e-3, 3e-3 }, rows.Select(r => Math.Round(r[3].Value, 9)));
			Assert.Equal(":SOUR2:VOLT 3", session.Device.Received.Last(m => m.StartsWith(":SOUR2:VOLT ")));
		}

		[Fact]
		public void CopiedTimingKeepsItsOwnDelayAndTheSecondaryBiasHoldsTheFirstValue()
		{
			Session session = Session.Open("B2902A", false, 1000);
			foreach (bool pulsed in new[] { false, true })
			{
				// This is checked for both plain and pulsed timing: changing the clone's delay
				// leaves the original's delay at 0.01.
				IvListSweepTimingSetup timing = new IvListSweepTimingSetup(session.Context);
				timing.Pulsed = pulsed;
				timing.DelayTimeSclr = new FullScaleQualifiedDouble(0.01);
				((IvListSweepTimingSetup)timing.Clone()).DelayTimeSclr = new FullScaleQualifiedDouble(0.02);
				Assert.Equal(0.01, timing.DelayTime[0][0]);
			}

			IvListSweepSourceSetup source = Build(session, new[] { new[] { 1.0 } }, new[] { true }, null);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			// The bias item sits on the secondary SMU; Associate ties each sweep kind to it, so
			// SetUp writes the first secondary value and the compliance into that bias.
			SmuIvBiasSetup lead = (SmuIvBiasSetup)bias.Sequence.Add(source.Secondary.Sweep.SmuDscr);
			source.Secondary.Sweep = source.Secondary.ISweep;
			source.Secondary.Sweep.Enabled = true;
			source.Secondary.Sweep.Sources = new QualifiedDoubleTable(new[] { 2E-4, 4E-4 }, new QualifiedDouble(0));
			source.Secondary.Sweep.Compliance = new QualifiedDouble(5);
			source.Secondary.ISweep.Associate(lead.IBias);
			source.SetUp();
			Assert.Equal(2E-4, lead.IBias.Source.Value);
			Assert.Equal(5, lead.IBias.Compliance.Value);
			source.Secondary.Sweep = source.Secondary.VSweep;
			source.Secondary.Sweep.Enabled = true;
			source.Secondary.Sweep.Sources = new QualifiedDoubleTable(new[] { 0.5, 1.0 }, new QualifiedDouble(0));
			source.Secondary.VSweep.Associate(lead.VBias);
			source.SetUp();
			Assert.Equal(0.5, lead.VBias.Source.Value);
			// After switching the secondary sweep to voltage, its power compliance is valid.
			Assert.IsType<ValidValidityQualifier>(((QualifiedDouble)source.Secondary.VSweep.PowerCompliance).ValidityBase);
		}

		[Fact]
		public void ListSweepRefusesTooLongListsValuesBeyondTheSmuAndThePowerEnvelopeAndNoMonitor()
		{
			Session session = Session.Open("B2902A", true, 1000);
			string[] columns;
			// The length limits refuse a 10002-point primary list and a 1002-point secondary list.
			Assert.Throws<IvListSweepPrimaryListLengthOutOfRangeException>(() => Measure(session, new[] { new double[10002] }, new[] { true }, null, null, out columns));
			Assert.Throws<IvListSweepSecondaryListLengthOutOfRangeException>(() => Measure(session, new[] { new[] { 1.0 } }, new[] { true }, new double[1002], null, out columns));
			Assert.Throws<SmuVSrcOutOfRangeException>(() => Measure(session, new[] { new[] { 0.0, 250.0 } }, new[] { true }, null, null, out columns));
			Assert.Throws<SmuISrcOutOfRangeException>(() => Measure(session, new[] { new[] { 0.0, 5.0 } }, new[] { false }, null, null, out columns));
			// 1 A is within the SMU's compliance limit, but not at 30 V; 100 V is not at 1 A.
			Assert.Throws<SmuICmpOutOfPowerRangeException>(() => Measure(session, new[] { new[] { 0.0, 30.0 } }, new[] { true }, null, new[] { 1.0 }, out columns));
			Assert.Throws<SmuVCmpOutOfPowerRangeException>(() => Measure(session, new[] { new[] { 0.0, 1.0 } }, new[] { false }, null, new[] { 100.0 }, out columns));
			// Selecting only the V1 source column is refused with a monitoring exception.
			Assert.Throws<IvListSweepMonitoringException>(() => Program.MeasureListSweep(session.Context, Build(session, new[] { new[] { 1.0 } }, new[] { true }, null), new IvListSweepMonitorSetup(session.Context), new IvListSweepTimingSetup(session.Context), new MultiChannelIvPulseSetup(session.Context), new[] { "V1" }, out columns));
		}

		/// <summary>
		/// Builds the list sweep of the lists on SMU1, SMU2 ... (and the secondary list on SMU2) and
		/// runs it as the example does, every datum selected.
		/// </summary>
		private static List<IQualifiedDouble[]> Measure(Session session, double[][] lists, bool[] voltage, double[] secondary, double[] compliances, out string[] columns)
		{
			IvListSweepSourceSetup source = Build(session, lists, voltage, compliances);
			if (secondary != null)
			{
				source.Secondary.Sweep = source.Secondary.VSweep;
				source.Secondary.Sweep.Enabled = true;
				source.Secondary.Sweep.Sources = new QualifiedDoubleTable(secondary, new QualifiedDouble(0));
				source.Secondary.Sweep.Compliance = new QualifiedDouble(0.01);
			}
			return Program.MeasureListSweep(session.Context, source, new IvListSweepMonitorSetup(session.Context), new IvListSweepTimingSetup(session.Context), new MultiChannelIvPulseSetup(session.Context), null, out columns);
		}

		private static IvListSweepSourceSetup Build(Session session, double[][] lists, bool[] voltage, double[] compliances)
		{
			SmuDescriptorSet smus = session.Configuration.Map.GetSmuDescriptors();
			// When no compliances are given, voltage lists get 0.01 and current lists get 10; list
			// i uses smus[i].
			return Program.BuildListSweep(session.Context, smus[1], Enumerable.Range(0, lists.Length).Select(i => smus[i]).ToArray(), lists, voltage, compliances ?? voltage.Select(v => v ? 0.01 : 10.0).ToArray());
		}
	}
}
