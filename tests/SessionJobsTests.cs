/*
 * Exercises a Session from the Example project: queuing and writing through its control unit IO,
 * error reporting, the mainframe's identity and line frequency, the unit configuration with
 * masking, cloning and appending, the mapping of instrument error codes to setup exceptions, and
 * the name translators. The assembly attribute turns off parallel runs across the whole test
 * assembly, so tests in every class run one at a time.
 */
using System;
using System.Linq;
using System.Threading;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The session, the mainframe, the configuration, the error checks and the
	/// translators, as the example joins them.
	/// </summary>
	public class SessionJobsTests
	{
		[Fact]
		public void SessionQueuesFlushesAndReportsInstrumentErrors()
		{
			Session session = Session.Open("B2902A", false, 1000);
			int raised = 0;
			// The handler counts with Interlocked, and the test polls for up to 50 × 20 ms = 1 s,
			// because the event does not arrive as part of Write.
			session.Cuio.ErrorOccurred += delegate { Interlocked.Increment(ref raised); };
			session.Cuio.OpenQueue();
			// While the queue is open, Enqueue holds the command; the device has received nothing
			// until FlushQueue.
			Assert.True(session.Cuio.Enqueue(new SourVoltImm { Channel = Channel.Ch1, Source = 0.5 }));
			Assert.DoesNotContain(":SOUR1:VOLT 0.5", session.Device.Received);
			session.Cuio.FlushQueue();
			session.Cuio.CloseQueue();
			Assert.Contains(":SOUR1:VOLT 0.5", session.Device.Received);

			// Writing 500 V makes the instrument report an error, yet *OPC? still answers "1". The
			// error surfaces only through ErrorOccurred.
			session.Cuio.Write(new SourVoltImm { Channel = Channel.Ch1, Source = 500 });
			Assert.Equal("1", session.Cuio.QueryAsString(new OpcQ(), 1000));
			for (int i = 0; i < 50 && raised == 0; i++) Thread.Sleep(20);
			Assert.True(raised > 0);
			session.Cuio.ClearError();
			// After ClearError the first entry read from the error queue has code 0.
			Assert.Equal(0, SystErrQR.Parse(session.Cuio.QueryCsvAsStringArray(new SystErrQ(), 1000)).Code);
			session.Cuio.Reset();
			using (session.Cuio.LockContext())
			{
				// While the first lock is held, a second LockContext with a 50 ms timeout throws
				// the bus TimeoutException.
				Assert.Throws<Agilent.B1500.Instrumentation.Bus.ServiceInterface.TimeoutException>(() => session.Cuio.LockContext(TimeSpan.FromMilliseconds(50)));
			}
			Assert.Contains("*RST", session.Device.Received);
		}

		[Fact]
		public void MainFrameReadsIdentityAndSetsLineFrequencyOnlineAndOffline()
		{
			foreach (bool offline in new[] { false, true })
			{
				Session session = Session.Open("B2902A", offline, 1000);
				Assert.Equal("B2902A", session.MainFrame.Model);
				// The line frequency starts at 50 Hz both online and offline. Setting 60 Hz sends
				// :SYST:LFR 60 online. A descriptor outside the options throws ArgumentException.
				Assert.Equal(MainFrame.LineFreqOption.LF50Hz, session.MainFrame.LineFrequency);
				session.MainFrame.LineFrequency = MainFrame.LineFreqOption.LF60Hz;
				Assert.Equal(MainFrame.LineFreqOption.LF60Hz, session.MainFrame.LineFrequency);
				if (!offline) Assert.Contains(":SYST:LFR 60", session.Device.Received);
				Assert.Throws<ArgumentException>(() => session.MainFrame.LineFrequency = new Descriptor("55Hz"));
			}
			Assert.Equal("3.0.0", Session.Open("B2911A", false, 1000).MainFrame.RomRevision);
		}

		[Fact]
		public void ConfigurationMapsTheSmusOfTheModelAndMasksSlots()
		{
			Session session = Session.Open("B2912A", true, 1000);
			Smu[] smus = session.Configuration.GetSmus();
			// A B2912A maps two Hp2910Smu objects named SMU1 and SMU2. Masking slot 2 leaves one
			// SMU and one port, a clone keeps that mask and the unit name, and Unmask restores
			// both SMUs.
			Assert.Equal(2, smus.Length);
			Assert.All(smus, smu => Assert.IsType<Hp2910Smu>(smu));
			Assert.Equal("SMU2", session.Configuration.Map.GetSmuDescriptor(1).ToString());
			session.Configuration.Mask(ModuleSlot.Slot2);
			Assert.Single(session.Configuration.GetSmus());
			Assert.Equal(1, session.Configuration.Ports.Count);
			UnitConfiguration copy = (UnitConfiguration)session.Configuration.Clone();
			Assert.Single(copy.GetSmus());
			Assert.Equal(session.Configuration.SlotConfiguration, copy.SlotConfiguration);
			Assert.Equal("B2912A", copy.GetFirstUnitName());
			session.Configuration.Unmask(ModuleSlot.Slot2);
			Assert.Equal(2, session.Configuration.GetSmus().Length);
			Assert.Single(Session.Open("B2901A", true, 1000).Configuration.GetSmus());

			// A configuration built from the mainframe alone has no SMUs until AppendConfiguration
			// adds the B2912A unit at index 0 through the session's IO. It then matches the
			// session's slot configuration.
			UnitConfiguration appended = new UnitConfiguration(session.MainFrame);
			Assert.Empty(appended.GetSmus());
			appended.AppendConfiguration(0, "B2912A", session.Cuio);
			Assert.Equal(2, appended.GetSmus().Length);
			Assert.Equal(session.Configuration.SlotConfiguration, appended.SlotConfiguration);
		}

		[Fact]
		public void ThrowOnErrorTurnsInstrumentErrorsIntoSetupExceptions()
		{
			Session session = Session.Open("B2902A", false, 1000);
			InternalTrigger setup = new InternalTrigger(session.Context);
			setup.WaitForCompletion();
			session.Cuio.Write(new SourVoltImm { Channel = Channel.Ch1, Source = 500 });
			// The first call reads the error and wraps it with "-222" in the message. The second
			// call does not throw, so reading the error also removed it.
			GenericSetupException e = Assert.Throws<GenericSetupException>(() => setup.ThrowOnError());
			Assert.Contains("-222", e.Message);
			setup.ThrowOnError();

			session.Cuio.Write(new SourVoltImm { Channel = Channel.Ch1, Source = 500 });
			// Passing ErrorCode(-222) lets that code through: the call returns without throwing
			// even though the error was just written. ClearError then empties the queue.
			Setup.ThrowOnError(session.Context, new ErrorCode(-222));
			session.Cuio.ClearError();
		}

		[Fact]
		public void ErrorCode331BecomesInterlockOpen()
		{
			Session session = Session.Open("B2902A", true, 1000);
			// The context's only control unit answers every CSV query with code 331, which
			// ThrowOnError maps to InterlockOpenException.
			Assert.Throws<InterlockOpenException>(() => Setup.ThrowOnError(new SetupContext(session.Configuration, new ControlUnitIOCollection { new ErrorReplyingCuio(331) }, new Agilent.B1500.Instrumentation.Models.DalroVik.Primitives.MatrixSetupContext(new Agilent.B1500.Instrumentation.Models.DalroVik.Primitives.MatrixConfiguration()))));
		}

		[Fact]
		public void TranslatorsTurnNamesIntoDescriptors()
		{
			Agilent.B1500.Instrumentation.Models.Spa.Primitives.IParameterTranslatorSet translators = Setup.GetTranslatorSetFrom("B2902A");
			// "SMU2" becomes the HP descriptor for channel 2 and "GNDU" throws FormatException.
			// The voltage range "20V" translates to a descriptor named 20V, while "2uA" as a
			// current range gives null.
			Assert.Equal(SmuDescriptor.CreateHp(2), translators.Unit.Translate("SMU2"));
			Assert.Throws<FormatException>(() => translators.Unit.Translate("GNDU"));
			Assert.Equal("20V", translators.SmuMonitorSetup.TranslateVmRange("20V").ToString());
			Assert.Null(translators.SmuMonitorSetup.TranslateImRange("2uA"));
		}

		/// <summary>
		/// An offline session whose error queue answers one fixed code.
		/// </summary>
		private class ErrorReplyingCuio : NullControlUnitIO, IControlUnitIO
		{
			private readonly int code;

			public ErrorReplyingCuio(int code)
			{
				this.code = code;
			}

			/// <summary>
			/// This explicit implementation replaces only the CSV query. It ignores the command and
			/// the timeout and returns the stored code with fixed text.
			/// </summary>
			string[] IResponseReader.QueryCsvAsStringArray(ICommand command, int readtimeout)
			{
				return new[] { this.code.ToString(), "\"Interlock open\"" };
			}
		}
	}
}
