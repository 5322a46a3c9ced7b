/*
 * Tests that drive the example's port, bias, monitor, ADC and wait-time setups on a B2902A session
 * and check three things: the command strings the instrument received, the values it answers, and
 * the exceptions that refuse bad settings. Each test opens its own Session, and online sessions
 * log every received message in Device.Received, which the assertions search by content and by
 * order. All setups built on one session share its Context, so a port setup's Retain is seen by
 * the next port setup on that context. The Bias helper wires one SMU into the port, bias and
 * monitor setups at once, and After slices the received log.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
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
	/// Output ports, DC bias, measurement ranging and integration time, wait times, as the
	/// example joins them.
	/// </summary>
	public class BiasJobsTests
	{
		#region Output ports
		[Fact]
		public void PortSetupTurnsRequestedPortsOnAndIdleOnesOffOnlineAndOffline()
		{
			Session session = Session.Open("B2902A", false, 1000);
			MultiChannelPortSetup ports = new MultiChannelPortSetup(session.Context);
			ports.Add(SmuDescriptor.Parse("SMU2"));
			// Sequence[0] is the port just added; the cast exposes the SMU-specific filter,
			// low-state and high-capacitance switches.
			SmuPortSetup port = (SmuPortSetup)ports.Sequence[0];
			port.Filter = Switch.Off;
			port.LowState = LowStateSwitch.Floating;
			port.HighCap = Switch.On;
			// Only SMU2 was requested, so the queries below expect channel 1 off ("0") and channel
			// 2 on ("1"), with its low terminal floating.
			ports.SetUp();
			Assert.Equal("0", session.Cuio.QueryAsString(new OutpQ { Channel = Channel.Ch1 }, 1000).Trim());
			Assert.Equal("1", session.Cuio.QueryAsString(new OutpQ { Channel = Channel.Ch2 }, 1000).Trim());
			Assert.Equal("FLO", session.Cuio.QueryAsString(new OutpLowQ { Channel = Channel.Ch2 }, 1000).Trim());
			Assert.Contains(":OUTP2:FILT:LPAS:STAT OFF", session.Device.Received);
			Assert.Contains(":OUTP2:HCAP ON", session.Device.Received);

			// Retain records SMU2's channel in the context's Retention list, where a later setup
			// on the same context can find it.
			ports.Retain();
			Assert.Equal(2, session.Context.Retention[0].Channel.Number);
			ports.Stabilize();
			ports.SetDown();
			ports.ThrowOnError();
			// The counts pin down that, across SetUp, Retain, Stabilize and SetDown, SMU2 receives
			// the 0.0001 current protection twice and idle SMU1 once.
			Assert.Equal(2, session.Device.Received.Count(m => m == ":SENS2:CURR:PROT 0.0001"));
			Assert.Equal(1, session.Device.Received.Count(m => m == ":SENS1:CURR:PROT 0.0001"));

			// The offline pass has no assertions, so it only checks that the same calls complete
			// without throwing.
			Session offline = Session.Open("B2902A", true, 1000);
			MultiChannelPortSetup offlinePorts = new MultiChannelPortSetup(offline.Context);
			offlinePorts.Add(SmuDescriptor.Parse("SMU1"));
			((SmuPortSetup)offlinePorts.Sequence[0]).LowState = LowStateSwitch.Floating;
			offlinePorts.SetUp();
			offlinePorts.SetDown();
		}

		[Fact]
		public void ShiftDampsRetainedPortsThatBecomeIdle()
		{
			Session session = Session.Open("B2902A", false, 1000);
			MultiChannelPortSetup first = new MultiChannelPortSetup(session.Context);
			first.Add(SmuDescriptor.Parse("SMU2"));
			first.SetUp();
			// The second setup on the same context requests only SMU1, so the retained SMU2
			// becomes idle.
			first.Retain();
			MultiChannelPortSetup second = new MultiChannelPortSetup(session.Context);
			second.Add(SmuDescriptor.Parse("SMU1"));
			second.SetUp();
			// The second SetUp consumes the retention, leaving the list empty.
			Assert.Equal(0, session.Context.Retention.Count);
			string[] received = session.Device.Received.ToArray();
			// Order matters: channel 2's damping limit must come after it was switched on, and
			// before both its last switch-off and SMU1's last switch-on.
			int damped = Array.IndexOf(received, ":SENS2:CURR:PROT 0.0001");
			Assert.True(damped > Array.IndexOf(received, ":OUTP2 ON"));
			Assert.True(Array.LastIndexOf(received, ":OUTP2 OFF") > damped);
			Assert.True(Array.LastIndexOf(received, ":OUTP1 ON") > damped);
		}
		#endregion

		#region DC bias
		[Fact]
		public void BiasIsReadBackThroughTheMonitor()
		{
			Session session = Session.Open("B2902A", false, 2000);
			MultiChannelPortSetup ports = new MultiChannelPortSetup(session.Context);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(session.Context);
			// SMU1 sources 1.5 V with 0.1 compliance and SMU2 sources 2 mA with 2 V compliance;
			// the helper makes each monitor the opposite quantity.
			SmuIvBiasSetup v = Bias(ports, bias, monitor, "SMU1", SmuIvBiasSetup.SetupSwitch.VBias, 1.5, 0.1);
			Bias(ports, bias, monitor, "SMU2", SmuIvBiasSetup.SetupSwitch.IBias, 0.002, 2);
			ports.SetUp();
			bias.SetUp();
			Assert.Equal(SmuOpModes.VSourceMode, v.SourceMode);
			Assert.Contains(":SOUR1:VOLT 1.5", session.Device.Received);
			Assert.Contains(":SENS2:VOLT:PROT 2", session.Device.Received);

			// A null ADC argument runs the measurement with no ADC setup.
			IQualifiedDouble[] values = Program.Measure(session.Context, bias, monitor, null);
			// With the session value 2000 acting as the load, 1.5 V gives 1.5 / 2000 = 0.00075 A;
			// SMU2's 2 mA would need 4 V, so it reads its 2 V compliance instead.
			Assert.Equal(1.5 / 2000, values[0].Value, 9);
			Assert.Equal(2.0, values[1].Value, 9);
		}

		[Fact]
		public void OfflineVoltageBiasBeyondTheSmuLimitIsRefused()
		{
			Session session = Session.Open("B2902A", true, 1000);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence.Add(SmuDescriptor.Parse("SMU1"));
			item.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			// 5 V is accepted, but the setter rejects 250 V outright and the earlier 5 V remains.
			item.Bias.Source = new FullScaleQualifiedDouble(5);
			item.Bias.Compliance = new FullScaleQualifiedDouble(0.01);
			bias.SetUp();
			Assert.Throws<SmuVSrcOutOfRangeException>(() => item.Bias.Source = new FullScaleQualifiedDouble(250));
			Assert.Equal(5, item.Bias.Source.Value, 9);
		}

		[Fact]
		public void ComplianceBeyondTheSmuOrItsPowerIsRefused()
		{
			Session session = Session.Open("B2902A", false, 1000);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence.Add(SmuDescriptor.Parse("SMU1"));
			item.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			// A compliance of 5 exceeds the SMU's own limit and is refused in the setter itself.
			Assert.Throws<SmuICmpOutOfRangeException>(() => item.Bias.Compliance = new FullScaleQualifiedDouble(5));
			// 100 V and 1 A each pass their setters, but their combination is refused only at
			// SetUp, before any source voltage command is sent.
			item.Bias.Source = new FullScaleQualifiedDouble(100);
			item.Bias.Compliance = new FullScaleQualifiedDouble(1);
			Assert.Throws<SmuICmpOutOfPowerRangeException>(() => bias.SetUp());
			Assert.DoesNotContain(":SOUR1:VOLT 100", session.Device.Received);
		}
		#endregion

		#region Measurement ranging and integration time
		[Fact]
		public void MonitorRangingAndAdcModesReachTheInstrument()
		{
			Session session = Session.Open("B2902A", false, 1000);
			MultiChannelPortSetup ports = new MultiChannelPortSetup(session.Context);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			IvSweepMonitorSetup monitor = new IvSweepMonitorSetup(session.Context);
			Bias(ports, bias, monitor, "SMU1", SmuIvBiasSetup.SetupSwitch.VBias, 2, 0.1);
			SmuIvMonitorSetup watch = (SmuIvMonitorSetup)monitor.Sequence[0];
			// SMU1's current monitor uses a fixed range with the 10 mA boundary.
			watch.IMonitor.RangingMode = SmuRanging.Mode.Fixed;
			watch.IMonitor.RangeBoundary = SmuRanging.IBoundary.I10mA;
			Bias(ports, bias, monitor, "SMU2", SmuIvBiasSetup.SetupSwitch.VBias, 3, 0.1);
			watch = (SmuIvMonitorSetup)monitor.Sequence[1];
			// This overrides the helper, which gave SMU2's voltage bias a current monitor.
			watch.Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
			watch.VMonitor.RangingMode = SmuRanging.Mode.LimitedAuto;
			watch.VMonitor.RangeBoundary = SmuRanging.VBoundary.V20V;
			watch.VMonitor.RangeRating = SmuRanging.IRating.Ceiling;
			watch.VMonitor.RangeRatingCoeff = new IntegralQualifiedDouble(80);
			AdcSetup adc = new AdcSetup(session.Context);
			// A manual high-speed ADC coefficient of 500 reaches the instrument as a 0.0005 s
			// aperture.
			adc.HsAdc.Mode = HsAdcAveragingSetup.AveragingMode.Manual;
			adc.HsAdc.Manual.CoeffValue = 500;
			ports.SetUp();
			bias.SetUp();

			IQualifiedDouble[] values = Program.Measure(session.Context, bias, monitor, adc);
			// Load 1000: SMU1's 2 V gives 0.002 A, and SMU2's voltage monitor reads its own 3 V
			// source.
			Assert.Equal(0.002, values[0].Value, 9);
			Assert.Equal(3.0, values[1].Value, 9);
			// After starts at the last matching command, so these checks fix both the ranging
			// commands and their exact order.
			Assert.Equal(new[] { ":SENS1:CURR:RANG:AUTO OFF", ":SENS1:CURR:RANG:UPP 0.01" }, After(session, ":SENS1:CURR:RANG:AUTO OFF", 2));
			Assert.Equal(new[] { ":SENS2:VOLT:RANG:AUTO ON", ":SENS2:VOLT:RANG:AUTO:LLIM 20", ":SENS2:VOLT:RANG:AUTO:MODE RES", ":SENS2:VOLT:RANG:AUTO:THR 80" }, After(session, ":SENS2:VOLT:RANG:AUTO ON", 4));
			Assert.Contains(":SENS2:VOLT:APER 0.0005", session.Device.Received);
			Assert.Equal(0.0005, session.Context.HsAdcSetting is IntegTimeHsManual ? ((IntegTimeHsManual)session.Context.HsAdcSetting).ToSeconds() : 0, 9);
			// A cloned context keeps the same manual ADC setting.
			SetupContext copy = (SetupContext)session.Context.Clone();
			Assert.Equal(0.0005, copy.HsAdcSetting is IntegTimeHsManual ? ((IntegTimeHsManual)copy.HsAdcSetting).ToSeconds() : 0, 9);

			adc.HsAdc.Mode = HsAdcAveragingSetup.AveragingMode.Plc;
			adc.HsAdc.Plc.CoeffValue = 10;
			// The monitored channels are passed to the ADC setup before SetUp; 10 PLC is expected
			// to equal a 0.2 s aperture, that is 0.02 s per cycle.
			adc.SetMonitorChannels(monitor.Sequence.GetMonitoredChannels());
			adc.SetUp();
			Assert.Contains(":SENS1:VOLT:NPLC 10", session.Device.Received);
			Assert.Equal(0.2, adc.HsAdc.EquivalentApertureTime, 9);
		}

		[Fact]
		public void AdcCoefficientOutOfItsModeRangeIsRefused()
		{
			Session session = Session.Open("B2902A", true, 1000);
			AdcSetup adc = new AdcSetup(session.Context);
			// PLC refuses 101, manual refuses 7 and auto refuses 0; after these refusals PLC still
			// holds 1.
			Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Plc.CoeffValue = 101);
			Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Manual.Coeff = new IntegralQualifiedDouble(7));
			Assert.Throws<HsAdcAveragingCoeffOutOfRangeException>(() => adc.HsAdc.Auto.CoeffValue = 0);
			Assert.Equal(1, adc.HsAdc.Plc.CoeffValue);
		}
		#endregion

		#region Wait times
		[Fact]
		public void WaitTimesReachEverySmu()
		{
			Session session = Session.Open("B2902A", false, 1000);
			WaitTimeSetup wait = new WaitTimeSetup(session.Context);
			wait.SourceCoeff = new FullScaleQualifiedDouble(2.5);
			wait.SourceOffset = new FullScaleQualifiedDouble(0.01);
			wait.MonitorStat = Switch.Off;
			wait.MonitorOffset = new FullScaleQualifiedDouble(0.5);
			// Only the clone is changed after copying, and the commands below carry the original's
			// values, so the clone keeps separate state.
			WaitTimeSetup copy = (WaitTimeSetup)wait.Clone();
			copy.SourceCoeff = new FullScaleQualifiedDouble(1);
			copy.MonitorStat = Switch.On;
			wait.SetUp();
			wait.ThrowOnError();
			foreach (int n in new[] { 1, 2 })
			{
				// These are the expected source and monitor wait sequences, checked for each of
				// the two SMUs.
				Assert.Equal(new[] { ":SOUR" + n + ":WAIT:STAT ON", ":SOUR" + n + ":WAIT:AUTO ON", ":SOUR" + n + ":WAIT:GAIN 2.5", ":SOUR" + n + ":WAIT:OFFS 0.01" }, After(session, ":SOUR" + n + ":WAIT:STAT ON", 4));
				Assert.Equal(new[] { ":SENS" + n + ":WAIT:STAT ON", ":SENS" + n + ":WAIT:AUTO OFF", ":SENS" + n + ":WAIT:OFFS 0" }, After(session, ":SENS" + n + ":WAIT:STAT ON", 3));
			}
			// After this setup, the unset monitor coefficient carries an invalid validity
			// qualifier.
			Assert.IsType<InvalidValidityQualifier>(((QualifiedDouble)wait.MonitorCoeff).ValidityBase);
		}

		[Fact]
		public void WaitCoefficientsOutOfRangeAreRefusedAndNearOnesClipped()
		{
			WaitTimeSetup wait = new WaitTimeSetup(Session.Open("B2902A", true, 1000).Context);
			// 100.1 and -0.1 are refused, while 100.05 is accepted and clipped to 100; the monitor
			// coefficient stays 1.0 after its refused set.
			Assert.Throws<WaitTimeSourceCoeffOutOfRangeException>(() => wait.SourceCoeff = new FullScaleQualifiedDouble(100.1));
			Assert.Throws<WaitTimeMonitorCoeffOutOfRangeException>(() => wait.MonitorCoeff = new FullScaleQualifiedDouble(-0.1));
			wait.SourceCoeff = new FullScaleQualifiedDouble(100.05);
			Assert.Equal(100.0, wait.SourceCoeff.Value);
			Assert.Equal(1.0, wait.MonitorCoeff.Value);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Adds an SMU to the port and bias setups (and its compliance side to the monitor), as the example does.
		/// </summary>
		private static SmuIvBiasSetup Bias(MultiChannelPortSetup ports, MultiChannelBiasSetup bias, IvSweepMonitorSetup monitor, string name, SmuIvBiasSetup.SetupSwitch mode, double source, double compliance)
		{
			// The same descriptor goes into all three setups, so their items address one SMU.
			SmuDescriptor smu = SmuDescriptor.Parse(name);
			ports.Add(smu);
			SmuIvBiasSetup item = (SmuIvBiasSetup)bias.Sequence.Add(smu);
			item.Effective = mode;
			item.Bias.Source = new FullScaleQualifiedDouble(source);
			item.Bias.Compliance = new FullScaleQualifiedDouble(compliance);
			SmuIvMonitorSetup watch = (SmuIvMonitorSetup)monitor.Sequence.Add(smu);
			// A voltage bias gets a current monitor, and a current bias gets a voltage monitor.
			watch.Effective = mode == SmuIvBiasSetup.SetupSwitch.VBias ? SmuIvMonitorSetup.SetupSwitch.IMonitor : SmuIvMonitorSetup.SetupSwitch.VMonitor;
			return item;
		}


		/// <summary>
		/// The messages the instrument received from the last occurrence of the given one on.
		/// </summary>
		private static string[] After(Session session, string first, int count)
		{
			string[] received = session.Device.Received.ToArray();
			// If first is missing, LastIndexOf gives -1 and Skip(-1) skips nothing, so the slice
			// then starts at the beginning of the log.
			return received.Skip(Array.LastIndexOf(received, first)).Take(count).ToArray();
		}
		#endregion
	}
}
