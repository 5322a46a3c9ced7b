// Stand-in that simulates the instrument for the example and the tests: the state of one channel
// of the simulated instrument and the points it measures through its load resistor.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Bus.Simulation
{
	/// <summary>
	/// One channel of <see cref="SimulatedInstrument"/>: its settings (by header, e.g. "SOUR:VOLT:STAR"),
	/// its load resistor and the points measured by the last :INIT.
	/// </summary>
	internal sealed class SimulatedChannel
	{
		private readonly Dictionary<string, string> settings;
		private readonly List<double[]> points;
		private int position;
		private double load;

		/// <summary>
		/// Initializes a new channel with a 1 kOhm load and the reset settings.
		/// </summary>
		public SimulatedChannel()
		{
			this.settings = new Dictionary<string, string>();
			this.points = new List<double[]>();
			this.load = 1000.0;
		}

		/// <summary>
		/// Gets or sets the load resistor, in ohms.
		/// </summary>
		public double Load
		{
			get { return this.load; }
			set { this.load = value; }
		}

		/// <summary>
		/// Returns to the reset settings and drops the measured points; the load stays.
		/// </summary>
		public void Reset()
		{
			this.settings.Clear();
			this.points.Clear();
			this.position = 0;
		}

		/// <summary>
		/// Gets a setting, or its reset value if it was never set.
		/// </summary>
		/// <param name="key">The header without channel suffix, e.g. "OUTP:LOW".</param>
		/// <returns>The normalized value, e.g. "GRO".</returns>
		public string Get(string key)
		{
			string value;
			return this.settings.TryGetValue(key, out value) ? value : SimulatedInstrument.DefaultOf(key);
		}

		/// <summary>
		/// Sets a setting.
		/// </summary>
		/// <param name="key">The header without channel suffix.</param>
		/// <param name="value">The normalized value.</param>
		public void Set(string key, string value)
		{
			this.settings[key] = value;
		}

		/// <summary>
		/// Computes the points of the programmed measurement, as :INIT does: the source pattern (fixed level,
		/// staircase sweep or list; pulse peak or base) repeated for arm count x trigger count, each measured
		/// through the load and clamped at the compliance, with its time stamp.
		/// </summary>
		/// <param name="startTime">The time counter at the start, in seconds.</param>
		/// <param name="lineFrequency">The power-line frequency, in Hz (integration time = NPLC / frequency).</param>
		/// <param name="endTime">The time counter after the last point.</param>
		/// <returns>False when the settings conflict (log sweep through zero); no points then.</returns>
		public bool Initiate(double startTime, double lineFrequency, out double endTime)
		{
			this.points.Clear();
			this.position = 0;
			endTime = startTime;
			if (this.Get("OUTP:ON:AUTO") == "ON")
			{
				this.Set("OUTP", "ON");
			}
			string function = this.Get("SOUR:FUNC:MODE");
			double[] levels = this.Levels(function);
			if (levels == null)
			{
				return false;
			}

			// A pulse is measured at its peak when the acquire delay falls within the pulse, else at its base.
			double acquireDelay = this.Number("TRIG:ACQ:DEL");
			double pulseStart = this.Number("TRIG:TRAN:DEL") + this.Number("SOUR:PULS:DEL");
			bool atBase = this.Get("SOUR:FUNC:SHAP") == "PULS"
				&& (acquireDelay < pulseStart || acquireDelay > pulseStart + this.Number("SOUR:PULS:WIDT"));
			double baseLevel = this.Number("SOUR:" + function);

			// Points follow the timer period, or else each takes the trigger delay plus the integration time.
			double step = this.Get("TRIG:ACQ:SOUR") == "TIM"
				? this.Number("TRIG:ACQ:TIM")
				: acquireDelay + this.Number("SENS:VOLT:NPLC") / lineFrequency;
			double first = startTime + this.Number("ARM:ACQ:DEL") + acquireDelay;
			int count = (int)(this.Number("ARM:ACQ:COUN") * this.Number("TRIG:ACQ:COUN"));
			for (int k = 0; k < count; k++)
			{
				double source = atBase ? baseLevel : levels[k % levels.Length];
				this.points.Add(this.Measure(function == "VOLT", source, first + k * step));
			}
			endTime = first + count * step;
			return true;
		}

		/// <summary>
		/// Takes measured points for a data query.
		/// </summary>
		/// <param name="offset">The index of the first point; negative for the current read position.</param>
		/// <param name="size">The most points to take; negative for all that remain.</param>
		/// <returns>The points (voltage, current, time, source), possibly none.</returns>
		public IList<double[]> Take(int offset, int size)
		{
			int start = offset < 0 ? this.position : Math.Min(offset, this.points.Count);
			int count = this.points.Count - start;
			if (size >= 0 && size < count)
			{
				count = size;
			}
			this.position = start + count;
			return this.points.GetRange(start, count);
		}

		private double Number(string key)
		{
			return double.Parse(this.Get(key), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets the source levels of one pass: the triggered level (FIX), the staircase (SWE; up and back
		/// for DOUB) or the list (LIST); null when a log sweep would cross zero.
		/// </summary>
		private double[] Levels(string function)
		{
			string mode = this.Get("SOUR:" + function + ":MODE");
			if (mode == "LIST")
			{
				string[] texts = this.Get("SOUR:LIST:" + function).Split(',');
				double[] list = new double[texts.Length];
				for (int k = 0; k < texts.Length; k++)
				{
					list[k] = double.Parse(texts[k], NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				return list;
			}
			if (mode != "SWE")
			{
				return new double[] { this.Number("SOUR:" + function + ":TRIG") };
			}
			double start = this.Number("SOUR:" + function + ":STAR");
			double stop = this.Number("SOUR:" + function + ":STOP");
			int n = (int)this.Number("SOUR:" + function + ":POIN");
			bool log = this.Get("SOUR:SWE:SPAC") == "LOG";
			if (log && start * stop <= 0.0)
			{
				return null;
			}
			bool twoWay = this.Get("SOUR:SWE:STA") == "DOUB";
			double[] levels = new double[twoWay ? 2 * n : n];
			for (int k = 0; k < n; k++)
			{
				double x = n == 1 ? 0.0 : k / (n - 1.0);
				levels[k] = log ? start * Math.Pow(stop / start, x) : start + (stop - start) * x;
				if (twoWay)
				{
					levels[2 * n - 1 - k] = levels[k];
				}
			}
			return levels;
		}

		/// <summary>
		/// Measures one point through the load: I = V/R or V = I*R, clamped at the compliance; nothing while
		/// the output is off. With output protection on, reaching the compliance switches the output off.
		/// </summary>
		private double[] Measure(bool voltageSource, double source, double time)
		{
			double v = 0.0;
			double i = 0.0;
			if (this.Get("OUTP") == "ON")
			{
				bool clamped;
				if (voltageSource)
				{
					v = source;
					i = v / this.load;
					double limit = Math.Abs(this.Number("SENS:CURR:PROT"));
					if (clamped = Math.Abs(i) > limit)
					{
						i = Math.Sign(i) * limit;
						v = i * this.load;
					}
				}
				else
				{
					i = source;
					v = i * this.load;
					double limit = Math.Abs(this.Number("SENS:VOLT:PROT"));
					if (clamped = Math.Abs(v) > limit)
					{
						v = Math.Sign(v) * limit;
						i = v / this.load;
					}
				}
				if (clamped && this.Get("OUTP:PROT:STAT") == "ON")
				{
					this.Set("OUTP", "OFF");
				}
			}
			return new double[] { v, i, time, source };
		}
	}
}
