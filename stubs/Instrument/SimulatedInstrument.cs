// Stand-in that simulates the instrument for the example and the tests: a source/measure unit of the
// B2900 family behind the bus interface, with a load resistor on each channel. It is no driver of a
// real instrument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Agilent.B1500.Instrumentation.Bus.Simulation
{
	/// <summary>
	/// A simulated instrument behind <see cref="IDeviceIO"/>. It parses the SCPI messages the command
	/// classes write, keeps the state they set, answers the queries from that state, measures through a
	/// load resistor per channel on :INIT and hands the points out on :SENS:DATA?. It keeps an error
	/// queue, the event status register and the status byte (MAV, ESB, RQS), raises
	/// <see cref="SrqAsserted"/>, and records every message it received.
	/// </summary>
	public class SimulatedInstrument : IDeviceIO
	{
		#region Fields

		private const double NotANumber = 9.91E37;
		private const int EventStatusBit = 32;
		private const int MessageAvailableBit = 16;
		private const int RequestServiceBit = 64;

		private static readonly Dictionary<string, Rule> Rules = CreateRules();

		private readonly object sync = new object();
		private readonly string model;
		private readonly SimulatedChannel[] channels;
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
		private readonly List<string> received = new List<string>();
		private readonly List<byte> output = new List<byte>();
		private readonly Queue<string> errors = new Queue<string>();
		private int timeout = 2000;
		private string listSeparator = ",";
		private int eventStatus;
		private int eventStatusEnable;
		private int serviceRequestEnable;
		private bool requesting;
		private bool summary;
		private double timeCounter;
		private bool closed;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a simulated B2902A (two channels).
		/// </summary>
		public SimulatedInstrument()
			: this("B2902A")
		{
		}

		/// <summary>
		/// Initializes a simulated instrument of the specified model; the fifth character of the model is
		/// its channel count (B2901A: 1, B2912A: 2). Every channel has a 1 kOhm load.
		/// </summary>
		/// <param name="model">The model, e.g. "B2911A".</param>
		/// <exception cref="ArgumentException">The fifth character of the model is not 1 or 2.</exception>
		public SimulatedInstrument(string model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (model.Length < 5 || model[4] < '1' || model[4] > '2')
			{
				throw new ArgumentException("The fifth character of the model must be the channel count, 1 or 2.", "model");
			}
			this.model = model;
			this.channels = new SimulatedChannel[model[4] - '0'];
			for (int c = 0; c < this.channels.Length; c++)
			{
				this.channels[c] = new SimulatedChannel();
			}
		}

		#endregion

		#region Properties and events

		/// <summary>
		/// Occurs when the status byte, masked by *SRE, becomes non-zero; the status byte carries RQS.
		/// </summary>
		public event SrqEventHandler SrqAsserted;

		/// <summary>
		/// Gets the model the instrument reports on *IDN?.
		/// </summary>
		public string Model
		{
			get { return this.model; }
		}

		/// <summary>
		/// Gets the number of channels.
		/// </summary>
		public int ChannelCount
		{
			get { return this.channels.Length; }
		}

		/// <summary>
		/// Gets a copy of every message received so far, in order.
		/// </summary>
		public IList<string> Received
		{
			get
			{
				lock (this.sync)
				{
					return this.received.ToArray();
				}
			}
		}

		/// <summary>
		/// Gets or sets the I/O timeout, in milliseconds.
		/// </summary>
		public int Timeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}

		/// <summary>
		/// Gets or sets the separator at which <see cref="ReadListAsStringArray"/> splits a reply.
		/// </summary>
		public string ListSeparator
		{
			get { return this.listSeparator; }
			set { this.listSeparator = value; }
		}

		#endregion

		#region Load resistors

		/// <summary>
		/// Sets the load resistor of a channel, through which it measures.
		/// </summary>
		/// <param name="channel">The channel number, from 1.</param>
		/// <param name="ohms">The resistance in ohms, greater than 0.</param>
		public void SetLoad(int channel, double ohms)
		{
			if (!(ohms > 0.0) || double.IsInfinity(ohms))
			{
				throw new ArgumentOutOfRangeException("ohms", ohms, "The load must be a finite resistance above 0.");
			}
			lock (this.sync)
			{
				this.ChannelAt(channel).Load = ohms;
			}
		}

		#endregion

		#region IDeviceIO

		/// <summary>
		/// Receives one message (several are separated by ';') and executes it; a query queues its reply.
		/// Unread replies are discarded with error -410, as a new message interrupts them.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Write(string message)
		{
			if (message == null)
			{
				throw new ArgumentNullException("message");
			}
			int stb;
			lock (this.sync)
			{
				this.AssertOpen();
				this.received.Add(message);
				if (this.output.Count > 0)
				{
					this.output.Clear();
					this.QueueError(-410, "Query INTERRUPTED", 0);
				}
				foreach (string part in message.Split(';'))
				{
					if (part.Trim().Length > 0)
					{
						this.Execute(part.Trim());
					}
				}
				stb = this.UpdateServiceRequest();
			}
			this.RaiseSrq(stb);
		}

		/// <summary>
		/// Reads one reply line, without its terminator.
		/// </summary>
		/// <returns>The reply.</returns>
		public string ReadAsString()
		{
			int stb;
			string text;
			lock (this.sync)
			{
				this.AssertOpen();
				if (this.output.Count == 0)
				{
					this.ThrowTimeoutException();
				}
				int end = this.output.IndexOf((byte)'\n');
				int length = end < 0 ? this.output.Count : end;
				text = Encoding.ASCII.GetString(this.output.GetRange(0, length).ToArray());
				this.output.RemoveRange(0, end < 0 ? length : length + 1);
				stb = this.UpdateServiceRequest();
			}
			this.RaiseSrq(stb);
			return text;
		}

		/// <summary>
		/// Reads one reply line as an integer.
		/// </summary>
		/// <returns>The reply.</returns>
		public int ReadAsInt()
		{
			return (int)Math.Round(double.Parse(this.ReadAsString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Reads one reply line split at <see cref="ListSeparator"/>.
		/// </summary>
		/// <returns>The elements.</returns>
		public string[] ReadListAsStringArray()
		{
			return this.ReadAsString().Split(new string[] { this.listSeparator }, StringSplitOptions.None);
		}

		/// <summary>
		/// Reads the specified number of reply bytes.
		/// </summary>
		/// <param name="count">The number of bytes.</param>
		/// <returns>The bytes.</returns>
		public byte[] ReadAsByteArray(int count)
		{
			int stb;
			byte[] bytes;
			lock (this.sync)
			{
				this.AssertOpen();
				if (count < 0 || this.output.Count < count || this.output.Count == 0)
				{
					this.ThrowTimeoutException();
				}
				bytes = this.output.GetRange(0, count).ToArray();
				this.output.RemoveRange(0, count);
				stb = this.UpdateServiceRequest();
			}
			this.RaiseSrq(stb);
			return bytes;
		}

		/// <summary>
		/// Serial poll: the status byte (MAV 16, ESB 32, RQS 64); the poll clears RQS.
		/// </summary>
		/// <returns>The status byte.</returns>
		public byte ReadStatusByte()
		{
			lock (this.sync)
			{
				this.AssertOpen();
				int stb = this.StatusByte() | (this.requesting ? RequestServiceBit : 0);
				this.requesting = false;
				return (byte)stb;
			}
		}

		/// <summary>
		/// Device clear: aborts (measurements complete at :INIT, so nothing runs) and empties the output queue.
		/// </summary>
		public void Clear()
		{
			int stb;
			lock (this.sync)
			{
				this.AssertOpen();
				this.output.Clear();
				stb = this.UpdateServiceRequest();
			}
			this.RaiseSrq(stb);
		}

		/// <summary>
		/// Closes the session; later I/O throws.
		/// </summary>
		public void Close()
		{
			lock (this.sync)
			{
				this.closed = true;
				this.output.Clear();
			}
		}

		/// <summary>
		/// Throws the bus timeout exception for the current <see cref="Timeout"/>.
		/// </summary>
		public void ThrowTimeoutException()
		{
			throw new ServiceInterface.TimeoutException(this.timeout);
		}

		#endregion

		#region Execution

		/// <summary>
		/// Gets the reset value of a setting.
		/// </summary>
		/// <param name="key">The header without suffixes, e.g. "SOUR:VOLT:MODE".</param>
		/// <returns>The value, e.g. "FIX".</returns>
		internal static string DefaultOf(string key)
		{
			return Rules[key].Default;
		}

		private void Execute(string part)
		{
			int space = part.IndexOfAny(new char[] { ' ', '\t' });
			string header = (space < 0 ? part : part.Substring(0, space)).ToUpperInvariant();
			string parameter = space < 0 ? string.Empty : part.Substring(space + 1).Trim();
			bool query = header.EndsWith("?");
			header = header.TrimEnd('?');
			if (header.StartsWith("*"))
			{
				this.ExecuteCommon(header, parameter, query);
				return;
			}

			// The first node may carry the channel suffix; other suffixes (EXT3) stay in the stored key.
			string[] nodes = header.TrimStart(':').Split(':');
			string first = nodes[0].TrimEnd(Digits);
			string suffix = nodes[0].Substring(first.Length);
			string key = first;
			string storeKey = first;
			for (int n = 1; n < nodes.Length; n++)
			{
				key += ":" + nodes[n].TrimEnd(Digits);
				storeKey += ":" + nodes[n];
			}

			if (key == "INIT" || key == "ABOR" || key == "SYST:ERR" || key == "STAT:OPER:COND" || key == "SENS:DATA")
			{
				this.ExecuteAction(key, suffix, parameter, query);
				return;
			}
			Rule rule;
			if (!Rules.TryGetValue(key, out rule))
			{
				this.QueueError(-113, "Undefined header", 0);
				return;
			}
			int channel = this.ChannelOf(suffix, rule.Global);
			if (channel < 0)
			{
				return;
			}
			if (query)
			{
				string value = rule.Global ? this.GetGlobal(storeKey, rule) : this.channels[channel - 1].Get(key);
				string answer;
				int code = rule.Answer(value, parameter, out answer);
				if (code != 0)
				{
					this.QueueError(code, code == -108 ? "Parameter not allowed" : "Illegal parameter value", channel);
					return;
				}
				this.Reply(answer);
				return;
			}
			string normalized;
			int error = rule.Normalize(parameter, out normalized);
			if (error != 0)
			{
				this.QueueError(error, ErrorText(error), channel);
				return;
			}
			if (rule.Global)
			{
				this.settings[storeKey] = normalized;
				return;
			}
			SimulatedChannel state = this.channels[channel - 1];
			state.Set(key, normalized);
			if (key == "SOUR:VOLT" || key == "SOUR:CURR")
			{
				// The triggered level follows the immediate level until it is set after it.
				state.Set(key + ":TRIG", normalized);
			}
			else if (key == "SENS:VOLT:APER" || key == "SENS:VOLT:NPLC")
			{
				double lineFrequency = this.LineFrequency();
				double value = double.Parse(normalized, CultureInfo.InvariantCulture);
				state.Set(key == "SENS:VOLT:APER" ? "SENS:VOLT:NPLC" : "SENS:VOLT:APER",
					Format(key == "SENS:VOLT:APER" ? value * lineFrequency : value / lineFrequency));
			}
		}

		private void ExecuteCommon(string header, string parameter, bool query)
		{
			int value;
			switch (header + (query ? "?" : string.Empty))
			{
				case "*RST":
					this.Reset();
					break;
				case "*CLS":
					this.eventStatus = 0;
					this.errors.Clear();
					break;
				case "*SRE":
				case "*ESE":
					if (!int.TryParse(parameter, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < 0 || value > 255)
					{
						this.QueueError(parameter.Length == 0 ? -109 : -222, parameter.Length == 0 ? "Missing parameter" : "Data out of range", 0);
					}
					else if (header == "*SRE")
					{
						this.serviceRequestEnable = value & ~RequestServiceBit;
					}
					else
					{
						this.eventStatusEnable = value;
					}
					break;
				case "*IDN?":
					this.Reply("Simulated," + this.model + ",SIM" + this.model.Substring(1) + ",3.0.0");
					break;
				case "*OPT?":
					// No option is installed (in particular no SWS).
					this.Reply("0");
					break;
				case "*OPC?":
					// Every operation completes when its message is executed.
					this.Reply("1");
					break;
				default:
					this.QueueError(-113, "Undefined header", 0);
					break;
			}
		}

		private void ExecuteAction(string key, string suffix, string parameter, bool query)
		{
			bool wantsQuery = key == "SYST:ERR" || key == "STAT:OPER:COND" || key == "SENS:DATA";
			if (query != wantsQuery)
			{
				this.QueueError(-113, "Undefined header", 0);
				return;
			}
			int channel = this.ChannelOf(suffix, key != "SENS:DATA");
			if (channel < 0)
			{
				return;
			}
			switch (key)
			{
				case "SYST:ERR":
					this.Reply(this.errors.Count == 0 ? "0,\"No error\"" : this.errors.Dequeue());
					break;
				case "STAT:OPER:COND":
					// Transient idle and acquire idle of every channel: actions complete at :INIT.
					int condition = 0;
					for (int c = 0; c < this.channels.Length; c++)
					{
						condition |= (2 | 16) << (6 * c);
					}
					this.Reply(Format(condition));
					break;
				case "SENS:DATA":
					this.ReplyData(channel, parameter);
					break;
				default:
					int[] list = this.ChannelList(parameter);
					if (list == null)
					{
						this.QueueError(-224, "Illegal parameter value", 0);
					}
					else if (key == "INIT")
					{
						this.Initiate(list);
					}
					break;
			}
		}

		private void Initiate(int[] list)
		{
			double start = this.GetGlobal("SYST:TIME:TIM:COUN:RES:AUTO", Rules["SYST:TIME:TIM:COUN:RES:AUTO"]) == "ON" ? 0.0 : this.timeCounter;
			double lineFrequency = this.LineFrequency();
			this.timeCounter = start;
			foreach (int c in list)
			{
				double end;
				if (!this.channels[c - 1].Initiate(start, lineFrequency, out end))
				{
					this.QueueError(-221, "Settings conflict", c);
				}
				this.timeCounter = Math.Max(this.timeCounter, end);
			}
		}

		/// <summary>
		/// Replies to ":SENS:DATA? CURR|offset[,size]" with the channel's next points: a binary block
		/// (#, digit count, length, 8-byte doubles in the :FORM:BORD order, \n) or ASCII; with no point
		/// left the block holds one "not a number" value (#18...).
		/// </summary>
		private void ReplyData(int channel, string parameter)
		{
			string[] texts = parameter.Length == 0 ? new string[0] : parameter.ToUpperInvariant().Split(',');
			int offset = -1;
			int size = -1;
			bool valid = texts.Length <= 2;
			if (valid && texts.Length > 0 && texts[0].Trim() != "CURR" && texts[0].Trim() != "CURRENT")
			{
				valid = int.TryParse(texts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out offset) && offset >= 0;
			}
			if (valid && texts.Length > 1)
			{
				valid = int.TryParse(texts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out size) && size >= 1;
			}
			if (!valid)
			{
				this.QueueError(-224, "Illegal parameter value", channel);
				return;
			}

			string[] elements = this.GetGlobal("FORM:ELEM:SENS", Rules["FORM:ELEM:SENS"]).Split(',');
			List<double> values = new List<double>();
			foreach (double[] point in this.channels[channel - 1].Take(offset, size))
			{
				foreach (string element in elements)
				{
					switch (element)
					{
						case "VOLT": values.Add(point[0]); break;
						case "CURR": values.Add(point[1]); break;
						case "TIME": values.Add(point[2]); break;
						case "RES": values.Add(point[1] == 0.0 ? NotANumber : point[0] / point[1]); break;
						default: values.Add(point[3]); break;
					}
				}
			}
			if (values.Count == 0)
			{
				values.Add(NotANumber);
			}

			if (!this.GetGlobal("FORM:DATA", Rules["FORM:DATA"]).StartsWith("REAL"))
			{
				this.Reply(string.Join(",", values.ConvertAll<string>(Format).ToArray()));
				return;
			}
			bool littleEndian = this.GetGlobal("FORM:BORD", Rules["FORM:BORD"]) == "SWAP";
			string length = Format(8 * values.Count);
			this.output.AddRange(Encoding.ASCII.GetBytes("#" + Format(length.Length) + length));
			foreach (double value in values)
			{
				byte[] bytes = BitConverter.GetBytes(value);
				if (littleEndian != BitConverter.IsLittleEndian)
				{
					Array.Reverse(bytes);
				}
				this.output.AddRange(bytes);
			}
			this.output.Add((byte)'\n');
		}

		#endregion

		#region Helpers

		private static readonly char[] Digits = "0123456789".ToCharArray();

		private static string Format(double value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		private static string Format(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static string ErrorText(int code)
		{
			switch (code)
			{
				case -108: return "Parameter not allowed";
				case -109: return "Missing parameter";
				case -222: return "Data out of range";
				default: return "Illegal parameter value";
			}
		}

		private void Reset()
		{
			// The line frequency is a system setting and survives *RST.
			string lineFrequency = this.GetGlobal("SYST:LFR", Rules["SYST:LFR"]);
			this.settings.Clear();
			this.settings["SYST:LFR"] = lineFrequency;
			foreach (SimulatedChannel channel in this.channels)
			{
				channel.Reset();
			}
			this.timeCounter = 0.0;
		}

		private string GetGlobal(string storeKey, Rule rule)
		{
			string value;
			return this.settings.TryGetValue(storeKey, out value) ? value : rule.Default;
		}

		private double LineFrequency()
		{
			return double.Parse(this.GetGlobal("SYST:LFR", Rules["SYST:LFR"]), CultureInfo.InvariantCulture);
		}

		private SimulatedChannel ChannelAt(int channel)
		{
			if (channel < 1 || channel > this.channels.Length)
			{
				throw new ArgumentOutOfRangeException("channel", channel, "No such channel.");
			}
			return this.channels[channel - 1];
		}

		/// <summary>
		/// Gets the channel a header suffix addresses (none: 1; global headers take none: 0), or -1 after
		/// queuing -114.
		/// </summary>
		private int ChannelOf(string suffix, bool global)
		{
			if (suffix.Length == 0)
			{
				return global ? 0 : 1;
			}
			int channel;
			if (!global && int.TryParse(suffix, NumberStyles.None, CultureInfo.InvariantCulture, out channel)
				&& channel >= 1 && channel <= this.channels.Length)
			{
				return channel;
			}
			this.QueueError(-114, "Header suffix out of range", 0);
			return -1;
		}

		/// <summary>
		/// Parses "(@1,2)" (empty: channel 1); null when malformed or a channel does not exist.
		/// </summary>
		private int[] ChannelList(string parameter)
		{
			string text = parameter.Replace(" ", string.Empty);
			if (text.Length == 0)
			{
				return new int[] { 1 };
			}
			if (!text.StartsWith("(@") || !text.EndsWith(")"))
			{
				return null;
			}
			string[] items = text.Substring(2, text.Length - 3).Split(',');
			int[] list = new int[items.Length];
			for (int k = 0; k < items.Length; k++)
			{
				if (!int.TryParse(items[k], NumberStyles.None, CultureInfo.InvariantCulture, out list[k])
					|| list[k] < 1 || list[k] > this.channels.Length)
				{
					return null;
				}
			}
			return list;
		}

		private void Reply(string text)
		{
			this.output.AddRange(Encoding.ASCII.GetBytes(text + "\n"));
		}

		/// <summary>
		/// Queues "code,"message"" (with "; Channel&lt;c&gt;" for a channel) and sets the event status bit of
		/// its class: command error 32, execution error 16, device error 8, query error 4.
		/// </summary>
		private void QueueError(int code, string message, int channel)
		{
			this.errors.Enqueue(Format(code) + ",\"" + message + (channel > 0 ? "; Channel" + Format(channel) : string.Empty) + "\"");
			this.eventStatus |= code <= -100 && code > -200 ? 32 : code <= -200 && code > -300 ? 16 : code <= -400 ? 4 : 8;
		}

		private int StatusByte()
		{
			return (this.output.Count > 0 ? MessageAvailableBit : 0)
				| ((this.eventStatus & this.eventStatusEnable) != 0 ? EventStatusBit : 0);
		}

		/// <summary>
		/// Sets RQS when (STB &amp; SRE) becomes non-zero; returns the status byte to report, or -1.
		/// </summary>
		private int UpdateServiceRequest()
		{
			int stb = this.StatusByte();
			bool now = (stb & this.serviceRequestEnable) != 0;
			bool rising = now && !this.summary;
			this.summary = now;
			if (!rising)
			{
				return -1;
			}
			this.requesting = true;
			return stb | RequestServiceBit;
		}

		private void RaiseSrq(int stb)
		{
			SrqEventHandler handler = this.SrqAsserted;
			if (stb >= 0 && handler != null)
			{
				handler(this, new SrqEventArgs((byte)stb));
			}
		}

		private void AssertOpen()
		{
			if (this.closed)
			{
				throw new InvalidOperationException("The session is closed.");
			}
		}

		#endregion

		#region Rules

		/// <summary>
		/// The parameter kinds of the settings.
		/// </summary>
		private enum Kind
		{
			Number,
			Integer,
			Switch,
			Choice,
			ChoiceList,
			List
		}

		/// <summary>
		/// What a setting header accepts: its kind, its limits or options (SCPI forms, e.g. "GROund", "EXT#"
		/// for EXT with a number), its reset value, and whether it is global or per channel.
		/// </summary>
		private sealed class Rule
		{
			public Kind Kind;
			public double Min;
			public double Max;
			public string[] Options;
			public string Default;
			public bool Global;

			/// <summary>
			/// Checks and normalizes a parameter; returns 0 or the error code (-109, -222, -224).
			/// </summary>
			public int Normalize(string text, out string value)
			{
				value = null;
				text = text.Replace(" ", string.Empty).ToUpperInvariant();
				if (text.Length == 0)
				{
					return -109;
				}
				string[] items = this.Kind == Kind.List || this.Kind == Kind.ChoiceList ? text.Split(',') : new string[] { text };
				for (int k = 0; k < items.Length; k++)
				{
					int code = this.NormalizeItem(items[k], out items[k]);
					if (code != 0)
					{
						return code;
					}
				}
				value = string.Join(",", items);
				return 0;
			}

			/// <summary>
			/// Answers a query: the value (a switch as 1|0), or MIN|MAX|DEF of a number.
			/// </summary>
			public int Answer(string value, string parameter, out string answer)
			{
				answer = this.Kind == Kind.Switch ? (value == "ON" ? "1" : "0") : value;
				if (parameter.Length == 0)
				{
					return 0;
				}
				double limit;
				if ((this.Kind == Kind.Number || this.Kind == Kind.Integer) && this.Keyword(parameter.ToUpperInvariant(), out limit))
				{
					answer = Format(limit);
					return 0;
				}
				return -108;
			}

			private int NormalizeItem(string text, out string value)
			{
				value = null;
				if (this.Kind == Kind.Switch)
				{
					value = text == "ON" || text == "1" ? "ON" : text == "OFF" || text == "0" ? "OFF" : null;
					return value == null ? -224 : 0;
				}
				if (this.Kind == Kind.Choice || this.Kind == Kind.ChoiceList)
				{
					foreach (string option in this.Options)
					{
						string number = option.EndsWith("#") ? text.Substring(text.TrimEnd(Digits).Length) : string.Empty;
						string word = text.Substring(0, text.Length - number.Length);
						string form = option.TrimEnd('#');
						string shortForm = form.TrimEnd("abcdefghijklmnopqrstuvwxyz".ToCharArray());
						if ((word == shortForm || word == form.ToUpperInvariant()) && (number.Length > 0) == option.EndsWith("#"))
						{
							value = shortForm + number;
							return 0;
						}
					}
					return -224;
				}
				double x;
				if (!this.Keyword(text, out x) && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
				{
					return -224;
				}
				if (double.IsNaN(x) || x < this.Min || x > this.Max)
				{
					return -222;
				}
				value = Format(this.Kind == Kind.Integer ? Math.Round(x) : x);
				return 0;
			}

			private bool Keyword(string text, out double value)
			{
				value = text == "MIN" || text == "MINIMUM" ? this.Min
					: text == "MAX" || text == "MAXIMUM" ? this.Max
					: text == "DEF" || text == "DEFAULT" ? double.Parse(this.Default, CultureInfo.InvariantCulture)
					: double.NaN;
				return !double.IsNaN(value);
			}
		}

		private static void Add(Dictionary<string, Rule> rules, string key, Kind kind, double min, double max, string options, string value)
		{
			Rule rule = new Rule();
			rule.Kind = kind;
			rule.Min = min;
			rule.Max = max;
			rule.Options = options == null ? null : options.Split('|');
			rule.Default = value;
			rule.Global = key.StartsWith("SYST:") || key.StartsWith("FORM:") || key.StartsWith("SOUR:DIG:");
			rules.Add(key, rule);
		}

		private static void Add(Dictionary<string, Rule> rules, string key, double min, double max, string value)
		{
			Add(rules, key, Kind.Number, min, max, null, value);
		}

		private static void Add(Dictionary<string, Rule> rules, string key, string options, string value)
		{
			Add(rules, key, options == null ? Kind.Switch : Kind.Choice, 0, 0, options, value);
		}

		/// <summary>
		/// The settings the command classes write, with the instrument's limits (210 V, 10.5 A pulsed,
		/// counts up to 100000, timer from 10 us) and reset values.
		/// </summary>
		private static Dictionary<string, Rule> CreateRules()
		{
			Dictionary<string, Rule> rules = new Dictionary<string, Rule>();
			foreach (string f in new string[] { "VOLT", "CURR" })
			{
				double limit = f == "VOLT" ? 210.0 : 10.5;
				string range = f == "VOLT" ? "2" : "0.0001";
				Add(rules, "SOUR:" + f, -limit, limit, "0");
				Add(rules, "SOUR:" + f + ":TRIG", -limit, limit, "0");
				Add(rules, "SOUR:" + f + ":STAR", -limit, limit, "0");
				Add(rules, "SOUR:" + f + ":STOP", -limit, limit, "0");
				Add(rules, "SOUR:" + f + ":POIN", Kind.Integer, 1, 100000, null, "1");
				Add(rules, "SOUR:" + f + ":MODE", "FIXed|SWEep|LIST", "FIX");
				Add(rules, "SOUR:" + f + ":RANG:AUTO", null, "ON");
				Add(rules, "SOUR:" + f + ":RANG:AUTO:LLIM", 0, limit, "0");
				Add(rules, "SOUR:LIST:" + f, Kind.List, -limit, limit, null, "0");
				Add(rules, "SENS:" + f + ":PROT", 0, limit, range);
				Add(rules, "SENS:" + f + ":RANG:AUTO", null, "ON");
				Add(rules, "SENS:" + f + ":RANG:AUTO:LLIM", 0, limit, "0");
				Add(rules, "SENS:" + f + ":RANG:AUTO:MODE", "NORMal|RESolution|SPEed", "NORM");
				Add(rules, "SENS:" + f + ":RANG:AUTO:THR", 11, 100, "90");
				Add(rules, "SENS:" + f + ":RANG:UPP", 0, limit, range);
			}
			Add(rules, "SOUR:FUNC:MODE", "VOLTage|CURRent", "VOLT");
			Add(rules, "SOUR:FUNC:SHAP", "DC|PULSe", "DC");
			Add(rules, "SOUR:FUNC:TRIG:CONT", null, "OFF");
			Add(rules, "SOUR:SWE:SPAC", "LINear|LOGarithmic", "LIN");
			Add(rules, "SOUR:SWE:STA", "SINGle|DOUBle", "SING");
			Add(rules, "SOUR:SWE:RANG", "BEST|AUTO|FIXed", "BEST");
			Add(rules, "SOUR:PULS:WIDT", 5E-5, 1E5, "0.0001");
			Add(rules, "SOUR:PULS:DEL", 0, 1E5, "0");
			foreach (string side in new string[] { "SOUR", "SENS" })
			{
				Add(rules, side + ":TOUT:STAT", null, "OFF");
				Add(rules, side + ":TOUT:SIGN", "EXT#|INT#|LAN", "EXT1");
				Add(rules, side + ":WAIT:STAT", null, "ON");
				Add(rules, side + ":WAIT:AUTO", null, "ON");
				Add(rules, side + ":WAIT:GAIN", 0, 100, "1");
				Add(rules, side + ":WAIT:OFFS", 0, 1, "0");
			}
			Add(rules, "SENS:VOLT:APER", 8E-6, 2, "0.02");
			Add(rules, "SENS:VOLT:NPLC", 4E-4, 120, "1");
			Add(rules, "SENS:VOLT:NPLC:AUTO", null, "ON");
			foreach (string layer in new string[] { "TRIG:TRAN", "TRIG:ACQ", "ARM:TRAN", "ARM:ACQ" })
			{
				Add(rules, layer + ":COUN", Kind.Integer, 1, 100000, null, "1");
				Add(rules, layer + ":DEL", 0, 1E5, "0");
				Add(rules, layer + ":TIM", 1E-5, 1E5, "1E-05");
				Add(rules, layer + ":SOUR", "AINT|BUS|TIMer|INT#|EXT#|LAN", "AINT");
			}
			Add(rules, "TRIG:TRAN:BYP", "OFF|ONCE", "OFF");
			Add(rules, "OUTP", null, "OFF");
			Add(rules, "OUTP:LOW", "GROund|FLOat", "GRO");
			Add(rules, "OUTP:HCAP", null, "OFF");
			Add(rules, "OUTP:FILT:AUTO", null, "ON");
			Add(rules, "OUTP:FILT:LPAS:STAT", null, "ON");
			Add(rules, "OUTP:PROT:STAT", null, "OFF");
			Add(rules, "OUTP:ON:AUTO", null, "ON");
			Add(rules, "SYST:LFR", "50|60", "50");
			Add(rules, "SYST:TIME:TIM:COUN:RES:AUTO", null, "ON");
			Add(rules, "FORM:ELEM:SENS", Kind.ChoiceList, 0, 0, "VOLTage|CURRent|TIME|RESistance|SOURce", "VOLT,CURR,TIME");
			Add(rules, "FORM:DATA", "ASCii|REAL,64|REAL", "ASC");
			Add(rules, "FORM:BORD", "NORMal|SWAPped", "NORM");
			Add(rules, "SOUR:DIG:DATA", Kind.Integer, 0, 16383, null, "0");
			Add(rules, "SOUR:DIG:EXT:FUNC", "DIO|DINP|HVOL|TINP|TOUT", "DIO");
			Add(rules, "SOUR:DIG:EXT:TOUT:POS", "BEFore|AFTer|BOTH", "BEF");
			Add(rules, "SOUR:DIG:EXT:TOUT:WIDT", 1E-5, 1E-2, "1E-05");
			return rules;
		}

		#endregion
	}
}
