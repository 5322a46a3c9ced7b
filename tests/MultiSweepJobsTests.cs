/*
 * Runs a two-channel staircase sweep the way the example program joins it. The Source helper
 * builds the source setup, with SMU1 sweeping voltage and SMU2 sweeping current. The nested Sweep
 * class adds bias, monitor and timing setups on the same SMUs, sets them up in a fixed order,
 * triggers them and reads each point. Online readings follow the third Session.Open argument as a
 * load: I1 = V1/500 and V2 = I2·500. Further tests check channel-count limits, option sets and
 * log-sweep rules.
 */
using System;
using System.Linq;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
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
	/// The multi-channel staircase sweep, as the example joins it.
	/// </summary>
	public class MultiSweepJobsTests
	{
		[Fact]
		public void TwoChannelSweepMeasuresEveryPointOnlineAndOffline()
		{
			// Runs the same sweep online and offline, so any difference comes only from the
			// session kind.
			foreach (bool offline in new[] { false, true })
			{
				Session session = Session.Open("B2902A", offline, 500);
				MultiChannelIvSweepSourceSetup source = Source(session, 1, 3, 0.01, 2E-6, 4E-6);
				// A double locus sweeps out and back, so the 3 steps become 6 points.
				if (offline) source.Primary.Locus = SweepMode.DoubleLocus;
				Sweep sweep = new Sweep(session, source);
				int points = offline ? 6 : 3;
				Assert.Equal(points, source.Primary.SampleCount);
				// CollectData adds both datum names of each SMU in sequence order, SMU1 first,
				// whether the value is sourced or measured.
				Assert.Equal(new[] { "V1", "I1", "I2", "V2" }, Enumerable.Range(0, sweep.Data.Count).Select(i => sweep.Data[i].Name));

				// Run returns each row as V1, I2, I1, V2.
				double[][] rows = sweep.Run();
				Assert.Equal(points, rows.Length);
				// Three steps from 1 V to 3 V give 1, 2, 3, and the double locus appends them
				// reversed.
				double[] v1 = offline ? new[] { 1.0, 2, 3, 3, 2, 1 } : new[] { 1.0, 2, 3 };
				double[] i2 = offline ? new[] { 2E-6, 3E-6, 4E-6, 4E-6, 3E-6, 2E-6 } : new[] { 2E-6, 3E-6, 4E-6 };
				for (int p = 0; p < points; p++)
				{
					// Six decimals for volts and twelve for microamps.
					Assert.Equal(v1[p], rows[p][0], 6);
					Assert.Equal(i2[p], rows[p][1], 12);
					if (offline)
					{
						// The offline session keeps one sweep, the last one programmed, across its 1 MOhm dummy.
						Assert.Equal(i2[p] * 1E6, rows[p][3], 6);
					}
					else
					{
						// For example, 2 V gives I1 = 0.004 A, and 3E-6 A gives V2 = 0.0015 V.
						Assert.Equal(v1[p] / 500, rows[p][2], 9);
						Assert.Equal(i2[p] * 500, rows[p][3], 9);
					}
				}
				if (!offline)
				{
					// The online device records every message it receives, so the sweep mode, the
					// current stop, a trigger count equal to the point count, and INIT on both
					// channels are matched by exact text.
					Assert.Contains(":SOUR1:VOLT:MODE SWE", session.Device.Received);
					Assert.Contains(":SOUR2:CURR:STOP 4E-06", session.Device.Received);
					Assert.Contains(":TRIG2:ACQ:COUN 3", session.Device.Received);
					Assert.Contains(":INIT (@1,2)", session.Device.Received);
				}
			}
		}

		[Fact]
		public void SequencesRefuseAnEleventhChannelAndAnEmptyMonitor()
		{
			Session session = Session.Open("B2902A", true, 1000);
			// A primary built on a virtual descriptor, used only to reach its sequence.
			SmuIvSweepRangeSetupSequence sequence = new MultiChannelIvSweepSourceSetup(session.Context, SmuDescriptor.CreateVirtual()).Primary.Sequence;
			// The ten adds alternate between the two SMUs, so the limit is on the number of
			// entries, not on distinct SMUs.
			for (int n = 0; n < 10; n++) sequence.Add(session.Configuration.Map.GetSmuDescriptor(n % 2));
			// The eleventh add throws and leaves the count at ten.
			Assert.Throws<ArgumentOutOfRangeException>(() => sequence.Add(session.Configuration.Map.GetSmuDescriptor(0)));
			Assert.Equal(10, sequence.Count);

			MultiChannelIvSweepMonitorSetup monitor = new MultiChannelIvSweepMonitorSetup(session.Context);
			// A monitor with no channels refuses SetUp.
			Assert.Throws<IvStaircaseSweepMonitoringException>(() => monitor.SetUp());
		}

		[Fact]
		public void OptionsOutsideTheirSetsAreRefused()
		{
			PrimaryMultiChannelIvSweepSetup primary = Source(Session.Open("B2902A", true, 1000), 0, 1, 1E-3, 1E-6, 2E-6).Primary;
			// Each option property accepts only descriptors from its own set, and throws its own
			// exception for a new descriptor with an unknown name.
			Assert.Throws<PostOutputOutOfOptionsException>(() => primary.PostOutput = new Descriptor("MIDDLE"));
			Assert.Throws<BiasRetentionOutOfOptionsException>(() => primary.BiasRetention = new Descriptor("MAYBE"));
			Assert.Throws<SmuSweepStopConditionOutOfOptionsException>(() => primary.StopCondition = new Descriptor("ALWAYS"));
			primary.PostOutput = PostSweepOutput.StopValue;
			// Assigning null resets PostOutput to StartValue instead of storing null.
			primary.PostOutput = null;
			Assert.Equal(PostSweepOutput.StartValue, primary.PostOutput);
		}

		[Fact]
		public void LogScaleDerivesTheStepsAndRefusesASweepThroughZero()
		{
			// An online session, so the test can check that no LOG spacing message was sent.
			Session session = Session.Open("B2902A", false, 1000);
			MultiChannelIvSweepSourceSetup source = Source(session, 0.1, 10, 0.1, 1E-5, 1E-4);
			source.Primary.Scale = SweepScale.Log10;
			source.Primary.StepCount = 3;
			// On a log scale the requested 3 steps are not kept. From 0.1 to 10 is two decades,
			// and 21 is ten steps per decade plus one.
			Assert.Equal(21, source.Primary.StepCount);

			// Sequence[0] is SMU1's voltage sweep; changing its start gives a new step count, 11.
			source.Primary.Sequence[0].Sweep.Start = new FullScaleQualifiedDouble(-1);
			Assert.Equal(11, source.Primary.StepCount);
			// SetUp refuses a start of -1 because the range crosses zero.
			Assert.Throws<SmuLogSweepPolarityException>(() => source.SetUp());
			source.Primary.Sequence[0].Sweep.Start = new FullScaleQualifiedDouble(0.1);
			source.Primary.Sequence[1].Sweep.Stop = new FullScaleQualifiedDouble(0);
			// A stop of 0 on SMU2's current sweep is refused too, so either channel can fail the
			// check.
			Assert.Throws<SmuLogSweepPolarityException>(() => source.SetUp());
			// Both refusals happen before any spacing message reaches the device.
			Assert.DoesNotContain(session.Device.Received, m => m.Contains("SWE:SPAC LOG"));
		}

		/// <summary>
		/// The source side as the example builds it: SMU1 sweeps voltage, SMU2 sweeps current.
		/// </summary>
		private static MultiChannelIvSweepSourceSetup Source(Session session, double vStart, double vStop, double iCompliance, double iStart, double iStop)
		{
			MultiChannelIvSweepSourceSetup source = new MultiChannelIvSweepSourceSetup(session.Context, SmuDescriptor.CreateVirtual());
			SmuIvSweepRangeSetup vSweep = source.Primary.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(0));
			// Only the voltage channel sets Effective. The current channel keeps the default
			// switch, and the data checks show it sweeping current.
			vSweep.Effective = SmuIvSweepRangeSetup.SetupSwitch.VSweep;
			vSweep.Sweep.Start = new FullScaleQualifiedDouble(vStart);
			vSweep.Sweep.Stop = new FullScaleQualifiedDouble(vStop);
			// iCompliance limits SMU1's current, while the current sweep gets a fixed 20 V
			// compliance.
			vSweep.Sweep.Compliance = new FullScaleQualifiedDouble(iCompliance);
			SmuIvSweepRangeSetup iSweep = source.Primary.Sequence.Add(session.Configuration.Map.GetSmuDescriptor(1));
			iSweep.Sweep.Start = new FullScaleQualifiedDouble(iStart);
			iSweep.Sweep.Stop = new FullScaleQualifiedDouble(iStop);
			iSweep.Sweep.Compliance = new FullScaleQualifiedDouble(20);
			// StepCount is set after both channels are added.
			source.Primary.StepCount = 3;
			return source;
		}

		/// <summary>
		/// The rest of the example's run: bias, monitor and timing on the same SMUs, set up,
		/// triggered and read.
		/// </summary>
		private class Sweep
		{
			private readonly Session session;
			private readonly MultiChannelIvSweepSourceSetup source;

			public Sweep(Session session, MultiChannelIvSweepSourceSetup source)
			{
				this.session = session;
				this.source = source;
				this.Data = new DatumDescriptorSet();
				// The data set is filled at construction, so the names can be checked before Run.
				source.CollectData(this.Data);
			}

			public DatumDescriptorSet Data { get; private set; }

			/// <summary>
			/// Returns each point's V1, I2 (source series), I1 and V2 (measured).
			/// </summary>
			public double[][] Run()
			{
				SetupContext context = this.session.Context;
				SmuDescriptor smu1 = this.session.Configuration.Map.GetSmuDescriptor(0), smu2 = this.session.Configuration.Map.GetSmuDescriptor(1);
				MultiChannelBiasSetup bias = new MultiChannelBiasSetup(context);
				bias.Sequence.Add(smu1);
				bias.Sequence.Add(smu2);
				bias.Subordinate(new ResourceDescriptorSet(new ResourceDescriptor[] { smu1, smu2 }));
				MultiChannelIvSweepMonitorSetup monitor = new MultiChannelIvSweepMonitorSetup(context);
				((SmuIvMonitorSetup)monitor.Sequence.Add(smu1)).Effective = SmuIvMonitorSetup.SetupSwitch.IMonitor;
				((SmuIvMonitorSetup)monitor.Sequence.Add(smu2)).Effective = SmuIvMonitorSetup.SetupSwitch.VMonitor;
				// The source returns generators that give each point's source values, and the
				// monitor returns the reader of measured values, both selected against the same
				// Data set.
				ChannelDataGeneratorSet generators = (ChannelDataGeneratorSet)this.source.SelectData(this.Data);
				DataFmtIEEE754Reader reader = (DataFmtIEEE754Reader)monitor.SelectData(this.Data);

				// Bias, source and monitor are set up before timing is applied. The trigger counts
				// come last, from the source's final SampleCount.
				bias.SetUp();
				this.source.SetUp();
				monitor.SetUp();
				// The timing setup gets newly built pulse and ADC setups that are left unchanged.
				new IvSweepTimingSetup(context).ApplyTo(bias, monitor, new MultiChannelIvPulseSetup(context), new AdcSetup(context));
				bias.ApplyTriggerCount(this.source.Primary.SampleCount);
				monitor.ApplyTriggerCount(this.source.Primary.SampleCount);
				// Raises any error the source setup recorded, before the trigger is sent.
				this.source.ThrowOnError();
				// One trigger covers the bias channels and the monitored channels together.
				new InternalTrigger(context).Trigger(true, bias.CollectChannels(), monitor.Sequence.GetMonitoredChannels());

				IQualifiedDouble[] measured = new IQualifiedDouble[2];
				// Reads at most 100 points and stops when Read returns a negative count. Because
				// the query is lazy, each Read runs just before its row is built, so the
				// generators and the reader advance in step.
				return Enumerable.Range(0, 100).TakeWhile(p => reader.Read(1000, measured, 0) >= 0)
					.Select(p => new[] { generators[0].Generate().Value, generators[1].Generate().Value, measured[0].Value, measured[1].Value }).ToArray();
			}
		}
	}
}
