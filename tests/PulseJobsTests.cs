/*
 * Runs the example program's pulse measurements (single-channel, multi-channel, pulsed staircase
 * and pulsed list) against online and offline sessions. It checks the returned peaks and the exact
 * messages sent. It then checks that pulse setups, pulsed biases and timing inspectors refuse
 * values that do not fit. Online readings follow the third Session.Open argument as a load, so a
 * peak of V volts reads V divided by it.
 */
using System;
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One-channel, multi-channel and swept pulses as the example joins them, and the values
	/// the pulse setups, the pulsed biases and the timing inspectors refuse.
	/// </summary>
	public class PulseJobsTests
	{
		[Fact]
		public void OneChannelPulseReadsThePeakOnlineAndTheBaseOffline()
		{
			Session session = Session.Open("B2902A", false, 1000);
			// A base of 0.5 V and a peak of 3 V across 1000 give a peak reading of 0.003 A.
			IQualifiedDouble[] values = Program.MeasurePulse(session.Context, session.Configuration.Map.GetSmuDescriptor(1), 0.5, 3, 0.01, 0.02, 0.004);
			Assert.Equal(0.003, values[0].Value, 9);
			Assert.Contains(":SOUR2:VOLT 0.5", session.Device.Received);
			Assert.Contains(":SOUR2:VOLT:TRIG 3", session.Device.Received);
			Assert.Contains(":SOUR2:PULS:WIDT 0.004", session.Device.Received);
			Assert.Contains(":TRIG2:TRAN:TIM 0.02", session.Device.Received);
			// These messages show how the base, peak, width, period and acquisition delay reach
			// SMU2.
			Assert.Contains(":TRIG2:ACQ:DEL 0.002", session.Device.Received);

			// The library's offline session models the immediate level only, here the pulse base.
			Session offline = Session.Open("B2902A", true, 1000);
			// Offline, the 0.5 V base across the 1 MOhm dummy gives 0.5E-6 A.
			Assert.Equal(0.5E-6, Program.MeasurePulse(offline.Context, offline.Configuration.Map.GetSmuDescriptor(0), 0.5, 3, 0.01, 0.02, 0.004)[0].Value, 12);
		}

		[Fact]
		public void MultiChannelPulseReadsThePeakOfEachChannel()
		{
			Session session = Session.Open("B2902A", false, 500);
			// Rows per channel: SMU2's base 0.2 appears in the messages, and peaks of 1 V and 2 V
			// across 500 give 0.002 A and 0.004 A.
			double[][] channels = { new double[] { 0, 1, 0, 0.003 }, new double[] { 0.2, 2, 0, 0.003 } };
			IQualifiedDouble[] values = Program.MeasureMultiPulse(session.Context, session.Configuration.Map.GetSmuDescriptors(), channels, 0.1, 0.01, 0, 2);
			// Rounding to nine decimals removes floating-point noise before the comparison.
			Assert.Equal(new[] { 0.002, 0.004 }, Array.ConvertAll(values, v => Math.Round(v.Value, 9)));
			Assert.Contains(":SOUR2:VOLT 0.2", session.Device.Received);
			Assert.Contains(":SOUR2:PULS:WIDT 0.003", session.Device.Received);
			Assert.Contains(":TRIG1:ACQ:DEL 0.001", session.Device.Received);
			Assert.Contains(":INIT (@1,2)", session.Device.Received);
		}

		[Fact]
		public void PulsedStaircaseSweepReadsEachPeak()
		{
			Session session = Session.Open("B2901A", false, 1000);
			SmuDescriptor smu = session.Configuration.Map.GetSmuDescriptor(0);
			// One SMU both sources and measures: 3 steps from 1 V to 2 V give 1, 1.5 and 2 V,
			// which read 0.001, 0.0015 and 0.002 A across 1000.
			List<IQualifiedDouble[]> rows = Program.MeasurePulsedStaircase(session.Context, smu, smu, 1, 2, 3, 0.01, 0.5, 0.005, 0.003);
			Assert.Equal(new[] { 0.001, 0.0015, 0.002 }, rows.ConvertAll(row => Math.Round(row[row.Length - 1].Value, 9)));
			Assert.Contains(":SOUR1:VOLT 0.5", session.Device.Received);
			Assert.Contains(":SOUR1:PULS:WIDT 0.003", session.Device.Received);
			Assert.Contains(":TRIG1:TRAN:TIM 0.005", session.Device.Received);
			Assert.Contains(":TRIG1:ACQ:DEL 0.001", session.Device.Received);
			// A 205 V stop fails the source range check with SmuVSrcOutOfRangeException.
			Assert.Throws<SmuVSrcOutOfRangeException>(() => Program.MeasurePulsedStaircase(session.Context, smu, smu, 0, 205, 3, 0.001, 0, 0.005, 0.003));
		}

		[Fact]
		public void PulsedListSweepReadsEachPeak()
		{
			Session session = Session.Open("B2902A", false, 2000);
			SmuDescriptor smu = session.Configuration.Map.GetSmuDescriptor(0);
			string[] columns;
			// List levels of 2, 4 and 1 V across 2000 give 0.001, 0.002 and 0.0005 A, and the out
			// parameter names the two columns.
			List<IQualifiedDouble[]> rows = Program.MeasurePulsedList(session.Context, smu, session.Configuration.Map.GetSmuDescriptor(1), new[] { 2.0, 4, 1 }, 0.01, 0.5, 0.001, 0.003, 0.01, 0, out columns);
			Assert.Equal(new[] { "V1 (source)", "I1 (measured)" }, columns);
			Assert.Equal(new[] { 0.001, 0.002, 0.0005 }, rows.ConvertAll(row => Math.Round(row[1].Value, 9)));
			Assert.Contains(":SOUR1:LIST:VOLT 2,4,1", session.Device.Received);
			Assert.Contains(":SOUR1:PULS:DEL 0.001", session.Device.Received);
			Assert.Contains(":TRIG1:ACQ:DEL 0.002", session.Device.Received);
			// In a pulsed list, 205 V is checked against the pulse limit, so it throws
			// SmuVPulseOutOfRangeException rather than the source-range one.
			Assert.Throws<SmuVPulseOutOfRangeException>(() => Program.MeasurePulsedList(session.Context, smu, smu, new[] { 1.0, 205 }, 0.001, 0, 0, 0.003, 0.01, 0, out columns));
		}

		[Fact]
		public void PulseTimingRefusesWidthOverPeriodAndValuesOutOfRange()
		{
			Session session = Session.Open("B2902A", true, 1000);
			SmuPulseSetup pulse = new SmuIvPulseSetup(session.Context, session.Configuration.Map.GetSmuDescriptor(0)).VPulse;
			// Width and period are checked against each other on every assignment, so the order in
			// which they are set matters.
			Assert.Throws<SmuPulseWidthOverPeriodException>(() => pulse.Duration = new FullScaleQualifiedDouble(0.005));
			Assert.Throws<SmuPulseWidthOverPeriodException>(() => pulse.Period = new FullScaleQualifiedDouble(0.002));
			// 1E-5 is below the allowed range for both period and width.
			Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => pulse.Period = new FullScaleQualifiedDouble(1E-5));
			Assert.Throws<SmuPulseWidthOutOfRangeException>(() => pulse.Duration = new FullScaleQualifiedDouble(1E-5));

			MultiChannelIvPulseSetup multi = new MultiChannelIvPulseSetup(session.Context);
			Assert.Throws<SmuPulsePeriodOutOfRangeException>(() => multi.Period = new FullScaleQualifiedDouble(1E6));
			// Averaging counts of both 0 and 1024 are refused.
			Assert.Throws<SmuPulseAveragingCountOutOfRangeException>(() => multi.PulseAveragingCount = new FullScaleQualifiedDouble(0));
			Assert.Throws<SmuPulseAveragingCountOutOfRangeException>(() => multi.PulseAveragingCount = new FullScaleQualifiedDouble(1024));
			SmuIvPulseChannelSetup channel = multi.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(0));
			// A channel pulse inside the multi-channel setup has the same width limit.
			Assert.Throws<SmuPulseWidthOutOfRangeException>(() => channel.Pulse.Duration = new FullScaleQualifiedDouble(1E-5));
		}

		[Fact]
		public void PulsedBiasesRefuseAPeakBeyondThePulseLimitAndTheOrderedForm()
		{
			Session session = Session.Open("B2902A", true, 1000);
			MultiChannelBiasSetup bias = new MultiChannelBiasSetup(session.Context);
			SmuIvBiasSetup first = (SmuIvBiasSetup)bias.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(0));
			first.Effective = SmuIvBiasSetup.SetupSwitch.VBias;
			SmuVBiasSetup single = first.VBias;
			single.Pulsed = true;
			// Setting Pulsed makes the check use the pulse limit, so 250 throws
			// SmuVPulseOutOfRangeException.
			Assert.Throws<SmuVPulseOutOfRangeException>(() => single.Source = new FullScaleQualifiedDouble(250));
			SmuVBiasSetup multi = ((SmuIvBiasSetup)bias.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(1))).VBias;
			multi.MultiChannelPulsed = true;
			// MultiChannelPulsed does the same, and negative values are checked as well.
			Assert.Throws<SmuVPulseOutOfRangeException>(() => multi.Source = new FullScaleQualifiedDouble(-250));

			// The multi-channel pulse bias documents its ordered-output form as not supported.
			single.Pulsed = false;
			single.MultiChannelPulsed = true;
			// SetUp with an index, the ordered form, throws NotSupportedException once a bias is
			// multi-channel pulsed.
			Assert.Throws<NotSupportedException>(() => bias.SetUp(0));
		}

		[Fact]
		public void TimingInspectorsRefuseDelaysAndAperturesThatDoNotFit()
		{
			Session session = Session.Open("B2902A", true, 1000);
			AdcSetup adc = new AdcSetup(session.Context);
			MultiChannelIvPulseSetup multi = new MultiChannelIvPulseSetup(session.Context);
			multi.Period = new FullScaleQualifiedDouble(0.01);
			SmuPulseChannelSetup channel = multi.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(1)).Pulse;
			channel.Duration = new FullScaleQualifiedDouble(0.002);
			channel.DelayTime = new FullScaleQualifiedDouble(0.009);
			// A delay of 0.009 plus a width of 0.002 gives 0.011, past the 0.01 period, so the
			// peak timing is refused; a delay of 0 fits.
			Assert.Throws<SmuPulsePeakTimingOutOfRangeException>(() => SmuPulsePeakTimingInspector.Inspect(session.Context, multi));
			channel.DelayTime = new FullScaleQualifiedDouble(0);
			SmuPulsePeakTimingInspector.Inspect(session.Context, multi);
			multi.MeasurementDelayTime = new FullScaleQualifiedDouble(0.0095);
			// A measurement delay of 0.0095 leaves the aperture out of range in the 0.01 period.
			Assert.Throws<SmuPulseApertureTimingOutOfRangeException>(() => SmuPulseApertureTimingInspector.Inspect(session.Context, adc.HsAdc, multi));
			multi.MeasurementDelayTime = new FullScaleQualifiedDouble(0);
			channel.Duration = new FullScaleQualifiedDouble(0.001);
			// With a 0.001 width the aperture is refused as not adjustable, not as out of range.
			Assert.Throws<SmuPulseApertureTimingNotAdjustableException>(() => SmuPulseApertureTimingInspector.Inspect(session.Context, adc.HsAdc, multi));

			SmuIvPulseSetup single = new SmuIvPulseSetup(session.Context, session.Configuration.Map.GetSmuDescriptor(0));
			single.Pulse.Duration = new FullScaleQualifiedDouble(0.001);
			// The single-channel pulse setup gets the same refusal for the same width.
			Assert.Throws<SmuPulseApertureTimingNotAdjustableException>(() => SmuPulseApertureTimingInspector.Inspect(session.Context, adc.HsAdc, single));
		}
	}
}
