/*
 * Parses the command line into a job name, two flags and name=value pairs. It opens a session on
 * the chosen model, then calls the matching Run method by reflection and reports an exception the
 * job throws as a refusal with exit code 1. The jobs read their values through Text, Number and
 * Count, which fall back to a given default when a name is absent. They all use the one static
 * session opened before the call. The jobs here drive the I/O queue and error queue, the mainframe
 * identity and line frequency, slot masking, error reporting after a raw message, and parameter
 * translation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Agilent.B1500.DataModels;
using IParameterTranslatorSet = Agilent.B1500.Instrumentation.Models.Spa.Primitives.IParameterTranslatorSet;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;

namespace Example
{
	/// <summary>
	/// The start: does the absent host's part. Usage:
	/// <c>Example.exe &lt;job&gt; [--offline] [--trace] [model=B2902A] [load=1000] [name=value ...]</c>.
	/// Each job is a method named Run&lt;job&gt;; it reads its values with Text, Number and Count.
	/// </summary>
	public static partial class Program
	{
		/// <summary>
		/// Keys ignore case, so VStart=1 and vstart=1 set the same value; a later duplicate
		/// overwrites an earlier one.
		/// </summary>
		private static Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static Session session;

		public static int Main(string[] args)
		{
			string job = null;
			bool offline = false, trace = false;
			foreach (string arg in args)
			{
				// An argument with no '=' becomes the job, and so does one whose first character
				// is '='. The last such argument wins.
				int eq = arg.IndexOf('=');
				if (arg == "--offline") offline = true;
				else if (arg == "--trace") trace = true;
				else if (eq > 0) values[arg.Substring(0, eq)] = arg.Substring(eq + 1);
				else job = arg;
			}
			// IgnoreCase lets "multisweep" find RunMultisweep. Only non-public static methods are
			// searched, so public helpers such as Measure cannot be run as jobs.
			MethodInfo run = job == null ? null : typeof(Program).GetMethod("Run" + job, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
			if (run == null)
			{
				Console.WriteLine("usage: Example.exe <job> [--offline] [--trace] [model=B2902A] [load=1000] [name=value ...]");
				Console.Write("jobs:");
				foreach (MethodInfo m in typeof(Program).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
				{
					if (m.Name.StartsWith("Run")) Console.Write(" " + m.Name.Substring(3).ToLowerInvariant());
				}
				Console.WriteLine();
				// Exit codes: 2 for usage, 1 for a refused job, 0 otherwise.
				return 2;
			}
			// model and load are read before any job runs; load defaults to 1000.
			session = Session.Open(Text("model", "B2902A"), offline, Number("load", 1000));
			// session.Device.Model is evaluated only when online.
			Console.WriteLine("session: " + (offline ? "offline (NullControlUnitIO)" : "online (simulated " + session.Device.Model + ")"));
			int code = 0;
			try
			{
				run.Invoke(null, null);
			}
			catch (TargetInvocationException e)
			{
				// Invoke wraps whatever the job throws, so the inner exception is the one
				// reported. Exceptions from Session.Open above are not caught here.
				Console.WriteLine("refused: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
				code = 1;
			}
			if (trace && session.Device != null)
			{
				Console.WriteLine("instrument received:");
				foreach (string message in session.Device.Received) Console.WriteLine("  " + message);
			}
			// The I/O is closed whether the job succeeded or was refused.
			session.Cuio.Close();
			return code;
		}

		#region Values given on the command line
		private static string Text(string name, string fallback)
		{
			string value;
			return values.TryGetValue(name, out value) ? value : fallback;
		}

		private static double Number(string name, double fallback)
		{
			// The default is formatted with "R" and the invariant culture so it parses back to the
			// same double, e.g. 1E-4 becomes "0.0001" and then 0.0001. Given text is parsed with a
			// decimal point whatever the locale. Text that is not a number throws FormatException.
			return double.Parse(Text(name, fallback.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		}

		private static int Count(string name, int fallback)
		{
			// The cast truncates toward zero: "2.9" gives 2 and "-1.5" gives -1.
			return (int)Number(name, fallback);
		}

		private static string Show(IQualifiedDouble value)
		{
			// Null, such as an array entry a reader never filled, prints as "-".
			return value == null ? "-" : value.ToString();
		}
		#endregion

		#region Session
		/// <summary>
		/// Queues and flushes commands, clears errors, resets, clears and locks the session; an
		/// error the instrument reports (value=&lt;volts&gt; beyond its range) reaches ErrorOccurred.
		/// </summary>
		private static void RunSession()
		{
			IControlUnitIO cuio = session.Cuio;
			cuio.ErrorOccurred += delegate { Console.WriteLine("ErrorOccurred raised"); };
			// Between OpenQueue and FlushQueue, Enqueue holds the commands; the *OPC? reply is
			// read only after the queue is flushed and closed.
			cuio.OpenQueue();
			Console.WriteLine("queued: " + cuio.Enqueue(new SourVoltImm { Channel = Channel.Ch1, Source = 0.5 }) + ", " + cuio.Enqueue(new OpcQ()));
			cuio.FlushQueue();
			cuio.CloseQueue();
			Console.WriteLine("*OPC? after flush: " + cuio.ReadAsString(1000));
			// The default of 500 is the out-of-range value that should make the instrument report
			// an error and raise ErrorOccurred.
			cuio.Write(new SourVoltImm { Channel = Channel.Ch1, Source = Number("value", 500) });
			System.Threading.Thread.Sleep(200);
			// The error-queue reply is split on commas and joined back for printing.
			string[] error = cuio.QueryCsvAsStringArray(new SystErrQ(), 1000);
			Console.WriteLine("error queue: " + string.Join(",", error));
			cuio.ClearError();
			cuio.Reset();
			cuio.Clear();
			// The lock lasts only for the using block and is released when it is disposed, even on
			// an exception.
			using (cuio.LockContext())
			{
				Console.WriteLine("locked; line frequency " + cuio.LineFrequency);
			}
		}
		#endregion

		#region Identity and line frequency
		/// <summary>
		/// Prints the mainframe identity and sets the line frequency (lfr=50Hz|60Hz).
		/// </summary>
		private static void RunMainframe()
		{
			MainFrame mainFrame = session.MainFrame;
			Console.WriteLine("model " + mainFrame.Model + ", revision " + mainFrame.RomRevision + ", host id " + mainFrame.LicensingHostId);
			Console.Write("line frequencies:");
			IDescriptorSet frequencies = mainFrame.LineFrequencies;
			for (int i = 0; i < frequencies.Count; i++) Console.Write(" " + frequencies[i]);
			Console.WriteLine();
			Console.WriteLine("line frequency " + mainFrame.LineFrequency);
			string wanted = Text("lfr", null);
			if (wanted != null)
			{
				IDescriptor found = null;
				for (int i = 0; i < MainFrame.LineFreqOption.Set.Count; i++)
				{
					// There is no break, so the last match wins, and the comparison is exact and
					// case-sensitive, unlike Pick and Find.
					if (MainFrame.LineFreqOption.Set[i].ToString() == wanted) found = MainFrame.LineFreqOption.Set[i];
				}
				// An unknown name is handed to the setter as a new descriptor, and the setter
				// decides what to do with it.
				mainFrame.LineFrequency = found != null ? found : new Descriptor(wanted);
				Console.WriteLine("line frequency set to " + mainFrame.LineFrequency);
			}
		}
		#endregion

		#region Configuration
		/// <summary>
		/// Prints the SMUs and ports of the configuration, masking slot=&lt;n&gt; on the way.
		/// </summary>
		private static void RunConfiguration()
		{
			UnitConfiguration configuration = session.Configuration;
			foreach (string slot in configuration.SlotConfiguration) Console.WriteLine("slot " + slot);
			foreach (Smu smu in configuration.GetSmus())
			{
				// This relies on GetSmus and GetSmuDescriptors listing the SMUs in the same order.
				Console.WriteLine(configuration.Map.GetSmuDescriptors()[Array.IndexOf(configuration.GetSmus(), smu)] + ": " + smu.GetType().Name + " on channel " + smu.Channel.Number + ", " + ((Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface.ResourceQualifier)smu.Traits.Qualifier).Name);
			}
			Console.WriteLine("ports: " + configuration.Ports.Count);
			// slot=1 masks Slot1; any other value, including the default 2, masks Slot2.
			Slot masked = Count("slot", 2) == 1 ? (Slot)ModuleSlot.Slot1 : ModuleSlot.Slot2;
			configuration.Mask(masked);
			Console.WriteLine("masked slot " + masked + ": " + configuration.GetSmus().Length + " SMU(s), " + configuration.Ports.Count + " port(s)");
			// Unmasking the same slot restores the counts printed before the mask.
			configuration.Unmask(masked);
			Console.WriteLine("unmasked: " + configuration.GetSmus().Length + " SMU(s)");
		}
		#endregion

		#region Completion and errors
		/// <summary>
		/// Waits for completion, then turns an error the instrument reports after a message it does
		/// not know (message=&lt;text&gt;) into a setup exception; mask=&lt;code&gt; lets that code through.
		/// </summary>
		private static void RunErrors()
		{
			InternalTrigger setup = new InternalTrigger(session.Context);
			setup.WaitForCompletion();
			Console.WriteLine("completed");
			session.Cuio.Write(new RawCommand(Text("message", ":BOGUS")));
			string mask = Text("mask", null);
			if (mask != null)
			{
				// mask must parse as an integer or int.Parse throws. When it is given, the method
				// returns here and the unmasked ThrowOnError below is not reached.
				Setup.ThrowOnError(session.Context, new ErrorCode(int.Parse(mask)));
				Console.WriteLine("masked code " + mask + " let through");
				return;
			}
			setup.ThrowOnError();
			Console.WriteLine("no error");
		}

		/// <summary>
		/// A message given as text, for sending what the instrument does not know.
		/// </summary>
		private class RawCommand : Command
		{
			private readonly string text;

			public RawCommand(string text)
			{
				this.text = text;
			}

			public override string ToCommandString()
			{
				// The text is sent as given, with no channel or parameter formatting.
				return this.text;
			}
		}
		#endregion

		#region Translation
		/// <summary>
		/// Translates unit=&lt;name&gt;, vm=&lt;range&gt; and im=&lt;range&gt; into their descriptors.
		/// </summary>
		private static void RunTranslate()
		{
			// The translators are chosen by the mainframe's model, so the accepted names depend on
			// the instrument.
			IParameterTranslatorSet translators = Setup.GetTranslatorSetFrom(session.MainFrame.Model);
			object unit = translators.Unit.Translate(Text("unit", "SMU1"));
			Console.WriteLine("unit " + unit + " (" + unit.GetType().Name + ")");
			Console.WriteLine("vm range " + Describe(translators.SmuMonitorSetup.TranslateVmRange(Text("vm", "2V"))));
			Console.WriteLine("im range " + Describe(translators.SmuMonitorSetup.TranslateImRange(Text("im", "1uA"))));
		}

		private static string Describe(IDescriptor descriptor)
		{
			// A range the translator does not know comes back null and prints as "unknown".
			return descriptor == null ? "unknown" : descriptor.ToString();
		}
		#endregion
	}
}
