/*
 * Runs time-domain sampling on the two SMUs of a B2902A session, online and offline, through the
 * private Sampling helper, which joins a two-channel bias, a sampling setup and an IVT monitor.
 * The constructor only configures. SetUp collects every data descriptor into one set and then sets
 * up, selects data and applies triggers in a fixed order. Read calls SetUp, fires the internal
 * trigger and gathers rows until the reader reports the end. The tests check row values and
 * received commands, which biases sample under each stepping mode, and the limits the sampling and
 * monitor setups refuse.
 */
using System.Collections.Generic;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Time-domain sampling on two SMUs, as the example joins the setups.
	/// </summary>
	public class SamplingJobsTests
	{
		[Fact]
		public void SamplingOnTwoSmusReadsTimedSamplesOnlineAndOffline()
		{
			foreach (bool offline in new[] { false, true })
			{
				Session session = Session.Open("B2902A", offline, 1000);
				// Interval 0.002 s, 4 points, both channels monitored, simultaneous stepping.
				Sampling run = new Sampling(session, 0.002, 4, 2, SamplingStepMode.Simultaneous);
				Assert.True(run.Bias.Sequence[0] is SmuIvBiasSetup && ((SmuIvBiasSetup)run.Bias.Sequence[0]).Bias.Sampling);
				List<IQualifiedDouble[]> rows = run.Read();
				Assert.Equal(4, rows.Count);
				for (int k = 0; k < rows.Count; k++)
				{
					// Column 0 comes from the index generator and counts 1, 2, 3, 4 for k = 0 to
					// 3.
					Assert.Equal(k + 1, rows[k][0].Value);
					// online: I1 = 0.5 V / 1 kOhm, V2 = 1E-4 A * 1 kOhm from hold 0.03 s on; offline
					// NullControlUnitIO answers the last immediate level (i0 = 2E-6 A through 1 MOhm) at 1 ms a point
					Assert.Equal(offline ? 0.001 * k : 0.03 + 0.002 * k, rows[k][1].Value, 9);
					Assert.Equal(offline ? 2E-6 : 5E-4, rows[k][2].Value, 12);
					Assert.Equal(offline ? 2.0 : 0.1, rows[k][3].Value, 9);
				}
				if (!offline)
				{
					// The base level goes out as SMU1's immediate voltage and the source level as
					// its triggered voltage. The two delays match the helper's hold sum and base
					// hold.
					Assert.Contains(":SOUR1:VOLT 0.1", session.Device.Received);
					Assert.Contains(":SOUR1:VOLT:TRIG 0.5", session.Device.Received);
					Assert.Contains(":ARM2:ACQ:DEL 0.03", session.Device.Received);
					Assert.Contains(":TRIG2:TRAN:DEL 0.01", session.Device.Received);
				}
			}
		}

		[Fact]
		public void SequentialSteppingSamplesOnlyTheLastBias()
		{
			Sampling run = new Sampling(Session.Open("B2902A", true, 1000), 0.002, 4, 2, SamplingStepMode.Sequential);
			// Under sequential stepping the first bias in the sequence does not sample; only the
			// last one does.
			Assert.False(((SmuIvBiasSetup)run.Bias.Sequence[0]).Bias.Sampling);
			Assert.True(((SmuIvBiasSetup)run.Bias.Sequence[1]).Bias.Sampling);
		}

		[Fact]
		public void SamplingSettingsOutOfRangeAreRefused()
		{
			SmuSamplingSetup sampling = new SmuSamplingSetup(Session.Open("B2902A", true, 1000).Context);
			// Interval 1E-6 s and anything above 1E5 s are refused, as are counts of 0 and 100001,
			// a negative hold and a base hold above 1E5 s.
			Assert.Throws<SmuSamplingIntervalOutOfRangeException>(() => sampling.Interval = new FullScaleQualifiedDouble(1E-6));
			Assert.Throws<SmuSamplingIntervalOutOfRangeException>(() => sampling.Interval = new FullScaleQualifiedDouble(1E5 + 1));
			Assert.Throws<SmuSamplingCountOutOfRangeException>(() => sampling.Count = new IntegralQualifiedDouble(0));
			Assert.Throws<SmuSamplingCountOutOfRangeException>(() => sampling.Count = new IntegralQualifiedDouble(100001));
			Assert.Throws<SmuSamplingHoldTimeOutOfRangeException>(() => sampling.HoldTime = new FullScaleQualifiedDouble(-0.1));
			Assert.Throws<SmuSamplingHoldTimeOutOfRangeException>(() => sampling.BaseHoldTime = new FullScaleQualifiedDouble(1E5 + 1));
			// After the refused assignments the setup reports an interval of 0.004 and a sample
			// count of 101, neither of the refused values.
			Assert.Equal(0.004, sampling.Interval.Value);
			Assert.Equal(101, sampling.SampleCount);
		}

		[Fact]
		public void MonitorRefusesTooManyPointsAndNoMonitoredChannel()
		{
			// Online, 50001 points with two monitored channels throws at Read. Offline with one
			// channel the same count sets up without throwing. With no monitored channel Read
			// throws IvtSamplingMonitoringException.
			Assert.Throws<IvtSamplingMonitoringTotalOutOfRangeException>(() => new Sampling(Session.Open("B2902A", false, 1000), 1E-4, 50001, 2, SamplingStepMode.Simultaneous).Read());
			new Sampling(Session.Open("B2902A", true, 1000), 1E-4, 50001, 1, SamplingStepMode.Simultaneous).SetUp();
			Assert.Throws<IvtSamplingMonitoringException>(() => new Sampling(Session.Open("B2902A", true, 1000), 0.002, 4, 0, SamplingStepMode.Simultaneous).Read());
		}

		/// <summary>
		/// The setups the example joins: SMU1 forces 0.1 V then 0.5 V and is monitored for current,
		/// SMU2 forces 2 uA then 0.1 mA and is monitored for voltage; hold 0.02 s, base hold 0.01 s.
		/// </summary>
		private class Sampling
		{
			/// <summary>
			/// The two-channel bias: SMU1 at index 0 and SMU2 at index 1, exposed so tests can
			/// inspect each channel's Sampling flag.
			/// </summary>
			public readonly MultiChannelBiasSetup Bias;
			private readonly SmuSamplingSetup sampling;
			private readonly IvtSamplingMonitorSetup monitor;
			private readonly Session session;
			/// <summary>
			/// The reader and the index generators are assigned in SetUp and stay null until it
			/// runs, so Read must go through SetUp first.
			/// </summary>
			private DataFmtIEEE754Reader reader;
			private ChannelDataGeneratorSet index;

			/// <summary>
			/// monitors is a count: 0 adds no monitor channel, 1 adds SMU1 for current, 2 also adds
			/// SMU2 for voltage. stepping becomes the sampling setup's Stepping.
			/// </summary>
			public Sampling(Session session, double interval, int count, int monitors, IDescriptor stepping)
			{
				this.session = session;
				SmuDescriptor smu1 = session.Configuration.Map.GetSmuDescriptor(0);
				SmuDescriptor smu2 = session.Configuration.Map.GetSmuDescriptor(1);
				this.Bias = new MultiChannelBiasSetup(session.Context);
				SmuIvBiasSetup vBias = (SmuIvBiasSetup)this.Bias.Sequence.Add(smu1);
				SmuIvBiasSetup iBias = (SmuIvBiasSetup)this.Bias.Sequence.Add(smu2);
				// Each bias takes its source mode from its own sub-setup: SMU1 the voltage bias
				// mode, SMU2 the current bias mode.
				vBias.SourceMode = vBias.VBias.SourceMode;
				iBias.SourceMode = iBias.IBias.SourceMode;
				this.sampling = new SmuSamplingSetup(session.Context);
				this.sampling.Interval = new FullScaleQualifiedDouble(interval);
				this.sampling.Count = new IntegralQualifiedDouble(count);
				this.sampling.HoldTime = new FullScaleQualifiedDouble(0.02);
				this.sampling.BaseHoldTime = new FullScaleQualifiedDouble(0.01);
				this.sampling.IndexName = "Index";
				// The sampling setup is associated with the bias before Stepping and the levels
				// are set. The monitor is associated with the sampling setup only after its
				// channels are added.
				this.sampling.Associate(this.Bias);
				this.sampling.Stepping = stepping;
				// Base goes out as the immediate level and Source as the triggered level, as the
				// command checks in the first test show.
				vBias.Bias.Base = new FullScaleQualifiedDouble(0.1);
				vBias.Bias.Source = new FullScaleQualifiedDouble(0.5);
				iBias.Bias.Base = new FullScaleQualifiedDouble(2E-6);
				iBias.Bias.Source = new FullScaleQualifiedDouble(1E-4);
				this.monitor = new IvtSamplingMonitorSetup(session.Context);
				if (monitors > 0) ((SmuIvMonitorSetup)this.monitor.Sequence.Add(smu1)).Effective = SmuIvMonitorSetup.SetupSwitch.IMonitor;
				if (monitors > 1) ((SmuIvMonitorSetup)this.monitor.Sequence.Add(smu2)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
				this.monitor.Associate(this.sampling);
			}

			public void SetUp()
			{
				// All three setups add their descriptors to one set before any SelectData call, so
				// the reader and the index generators are chosen from the full column list.
				DatumDescriptorSet data = new DatumDescriptorSet();
				this.sampling.CollectData(data);
				this.monitor.CollectTimeStampData(data);
				this.Bias.CollectData(data);
				this.Bias.SetUp();
				this.sampling.SetUp();
				// The monitor's selection yields the reader over time and the measured columns.
				// The sampling setup's selection yields the generators whose first fills the index
				// column.
				this.reader = (DataFmtIEEE754Reader)this.monitor.SelectData(data);
				this.monitor.SetUp();
				this.monitor.ApplyTriggerForSampling();
				this.Bias.ApplyTriggerForSampling(this.sampling);
				this.index = (ChannelDataGeneratorSet)this.sampling.SelectData(data);
			}

			/// <summary>
			/// Sets up, triggers and reads rows of index, time and the measured data until -1.
			/// </summary>
			public List<IQualifiedDouble[]> Read()
			{
				this.SetUp();
				// The internal trigger spans the bias channels and the monitored channels
				// together.
				new InternalTrigger(this.session.Context).Trigger(true, this.Bias.CollectChannels(), this.monitor.Sequence.GetMonitoredChannels());
				List<IQualifiedDouble[]> rows = new List<IQualifiedDouble[]>();
				// Slot 0 holds the index and the reader fills from offset 1, so the row is one
				// longer than the reader's columns.
				IQualifiedDouble[] row = new IQualifiedDouble[1 + this.reader.DatumDscrs.Count];
				// A read timeout of 5000 is used and a negative count ends the loop. The same
				// array is reused on every pass, so each stored row is a clone.
				while (this.reader.Read(5000, row, 1) >= 0)
				{
					row[0] = this.index[0].Generate();
					rows.Add((IQualifiedDouble[])row.Clone());
				}
				return rows;
			}
		}
	}
}
