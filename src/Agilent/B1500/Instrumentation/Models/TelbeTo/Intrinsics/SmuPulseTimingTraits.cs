using System;
using System.Collections.Generic;

using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents the timing limits of the pulses an SMU outputs: period, pulse width (duration), pulse delay
	/// and measurement delay, and the gap a period keeps after the pulse or the measurement.
	/// </summary>
	/// <remarks>
	/// All times are in seconds with a resolution of 1 us. <see cref="VirtualSmu"/> holds the limits common to the
	/// SMUs of the family; <see cref="HighPower"/> holds the tighter limits of pulses beyond the DC power envelope
	/// (pulse width up to 1 ms).
	/// A measurement delay of 0 stands for the automatic delay, which places the aperture at the end of the pulse.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public sealed class SmuPulseTimingTraits
	{
		/// <summary>
		/// The resolution of every time, 1 us.
		/// </summary>
		private const double TimeResolution = 1e-6;

		/// <summary>
		/// Represents the pulse timing limits common to the SMUs of the family.
		/// </summary>
		public static readonly SmuPulseTimingTraits VirtualSmu = new SmuPulseTimingTraits(100000);
		/// <summary>
		/// Represents the pulse timing limits of pulses beyond the DC power envelope: the pulse width is at most 1 ms.
		/// </summary>
		public static readonly SmuPulseTimingTraits HighPower = new SmuPulseTimingTraits(1e-3);

		/// <summary>
		/// The limits of the period.
		/// </summary>
		private readonly PeriodTraits period;
		/// <summary>
		/// The limits of the pulse width.
		/// </summary>
		private readonly DurationTraits duration;
		/// <summary>
		/// The limits of the pulse delay.
		/// </summary>
		private readonly PulseDelayTraits pulseDelay;
		/// <summary>
		/// The limits of the measurement delay.
		/// </summary>
		private readonly MeasurementDelayTraits measurementDelay;
		/// <summary>
		/// The gap limits of a period.
		/// </summary>
		private readonly DutyCycleTraits dutyCycle;

		/// <summary>
		/// Initializes a new instance of the SmuPulseTimingTraits class.
		/// </summary>
		/// <param name="maxDuration">The longest pulse width, in seconds.</param>
		private SmuPulseTimingTraits(double maxDuration)
		{
			this.period = new PeriodTraits(50e-6, 100000, 0.05, new double[] { 1e-3, 10e-3, 50e-3, 0.1, 1 });
			List<double> typicalDurations = new List<double>(new double[] { 50e-6, 100e-6, 500e-6, 1e-3, 10e-3 });
			// A width the traits do not allow is not offered either.
			typicalDurations.RemoveAll(delegate(double each) { return each > maxDuration; });
			this.duration = new DurationTraits(50e-6, maxDuration, Math.Min(1e-3, maxDuration), typicalDurations.ToArray());
			this.pulseDelay = new PulseDelayTraits(0, 100000, 0, new double[] { 0, 10e-6, 100e-6, 1e-3 });
			this.measurementDelay = new MeasurementDelayTraits(0, 100000, 0, new double[] { 10e-6, 100e-6, 1e-3 });
			this.dutyCycle = new DutyCycleTraits(10e-6);
		}

		/// <summary>
		/// Gets the limits of the pulse period.
		/// </summary>
		public PeriodTraits Period
		{
			get
			{
				return this.period;
			}
		}

		/// <summary>
		/// Gets the limits of the pulse width.
		/// </summary>
		public DurationTraits Duration
		{
			get
			{
				return this.duration;
			}
		}

		/// <summary>
		/// Gets the limits of the pulse delay, the time from the start of the period to the pulse edge.
		/// </summary>
		public PulseDelayTraits PulseDelay
		{
			get
			{
				return this.pulseDelay;
			}
		}

		/// <summary>
		/// Gets the limits of the measurement delay, the time from the start of the period to the start of the aperture.
		/// </summary>
		public MeasurementDelayTraits MeasurementDelay
		{
			get
			{
				return this.measurementDelay;
			}
		}

		/// <summary>
		/// Gets the gap limits of a period.
		/// </summary>
		public DutyCycleTraits DutyCycle
		{
			get
			{
				return this.dutyCycle;
			}
		}

		/// <summary>
		/// Qualifies a period with the period's resolution.
		/// </summary>
		/// <param name="value">The period, in seconds.</param>
		/// <returns>The period rounded to the resolution.</returns>
		public Dat.IQualifiedDouble QualifyPeriod(double value)
		{
			return this.period.Qualify(value);
		}

		/// <summary>
		/// Qualifies a pulse width with the width's resolution.
		/// </summary>
		/// <param name="value">The pulse width, in seconds.</param>
		/// <returns>The pulse width rounded to the resolution.</returns>
		public Dat.IQualifiedDouble QualifyDuration(double value)
		{
			return this.duration.Qualify(value);
		}

		/// <summary>
		/// Qualifies a pulse delay with the delay's resolution.
		/// </summary>
		/// <param name="value">The pulse delay, in seconds.</param>
		/// <returns>The pulse delay rounded to the resolution.</returns>
		public Dat.IQualifiedDouble QualifyPulseDelay(double value)
		{
			return this.pulseDelay.Qualify(value);
		}

		/// <summary>
		/// Qualifies a measurement delay with the delay's resolution.
		/// </summary>
		/// <param name="value">The measurement delay, in seconds; 0 stands for the automatic delay.</param>
		/// <returns>The measurement delay rounded to the resolution.</returns>
		public Dat.IQualifiedDouble QualifyMeasurementDelay(double value)
		{
			return this.measurementDelay.Qualify(value);
		}

		/// <summary>
		/// Returns the automatic measurement delay: the delay that ends the aperture at the end of the pulse.
		/// </summary>
		/// <param name="pulseDelay">The pulse delay, in seconds.</param>
		/// <param name="duration">The pulse width, in seconds.</param>
		/// <param name="aperture">The aperture time of the measurement, in seconds.</param>
		/// <returns>The delay <paramref name="pulseDelay"/> + <paramref name="duration"/> - <paramref name="aperture"/>;
		/// an invalid NaN when the aperture is longer than the pulse, so that no delay fits it in.</returns>
		public Dat.IQualifiedDouble GetAutoMeasurementDelay(double pulseDelay, double duration, double aperture)
		{
			if (aperture > duration)
			{
				return new Dat.QualifiedDouble(double.NaN, int.MaxValue, TimeResolution, new Dat.InvalidValidityQualifier());
			}
			return this.measurementDelay.Qualify(pulseDelay + duration - aperture);
		}

		/// <summary>
		/// Returns the longest measurement delay that leaves the aperture and the gap within the period.
		/// </summary>
		/// <param name="aperture">The aperture time of the measurement, in seconds.</param>
		/// <param name="period">The pulse period, in seconds.</param>
		/// <returns>The delay <paramref name="period"/> - <paramref name="aperture"/> -
		/// <see cref="DutyCycleTraits.MinGapSubthreshold"/>, negative when no delay fits.</returns>
		public Dat.IQualifiedDouble GetMaxMeasurementDelay(double aperture, double period)
		{
			return this.measurementDelay.Qualify(period - aperture - this.dutyCycle.MinGapSubthreshold);
		}

		/// <summary>
		/// Returns the longest pulse delay that leaves the pulse and the gap within the period.
		/// </summary>
		/// <param name="duration">The pulse width, in seconds.</param>
		/// <param name="period">The pulse period, in seconds.</param>
		/// <param name="maxDelay">Receives the longest pulse delay, in seconds.</param>
		/// <returns>The delay <paramref name="period"/> - <paramref name="duration"/> -
		/// <see cref="DutyCycleTraits.MinGapSubthreshold"/>, negative when no delay fits.</returns>
		public Dat.IQualifiedDouble GetMaxPulseDelay(double duration, double period, out double maxDelay)
		{
			Dat.IQualifiedDouble result = this.pulseDelay.Qualify(period - duration - this.dutyCycle.MinGapSubthreshold);
			maxDelay = result.Value;
			return result;
		}

		/// <summary>
		/// Represents the limits of one pulse time: its range, default, resolution and typical values.
		/// </summary>
		public abstract class TimeTraits
		{
			/// <summary>
			/// The smallest time.
			/// </summary>
			private readonly double minValue;
			/// <summary>
			/// The largest time.
			/// </summary>
			private readonly double maxValue;
			/// <summary>
			/// The default time.
			/// </summary>
			private readonly double defaultValue;
			/// <summary>
			/// The typical times offered to a user.
			/// </summary>
			private readonly double[] typicalValues;

			/// <summary>
			/// Initializes a new instance of the TimeTraits class.
			/// </summary>
			/// <param name="minValue">The smallest time, in seconds.</param>
			/// <param name="maxValue">The largest time, in seconds.</param>
			/// <param name="defaultValue">The default time, in seconds.</param>
			/// <param name="typicalValues">The typical times, in seconds.</param>
			internal TimeTraits(double minValue, double maxValue, double defaultValue, double[] typicalValues)
			{
				this.minValue = minValue;
				this.maxValue = maxValue;
				this.defaultValue = defaultValue;
				this.typicalValues = typicalValues;
			}

			/// <summary>
			/// Gets the smallest time, in seconds.
			/// </summary>
			public double MinValue
			{
				get
				{
					return this.minValue;
				}
			}

			/// <summary>
			/// Gets the largest time, in seconds.
			/// </summary>
			public double MaxValue
			{
				get
				{
					return this.maxValue;
				}
			}

			/// <summary>
			/// Gets the default time, in seconds.
			/// </summary>
			public double DefaultValue
			{
				get
				{
					return this.defaultValue;
				}
			}

			/// <summary>
			/// Gets the resolution of the time, 1 us.
			/// </summary>
			public double Resolution
			{
				get
				{
					return TimeResolution;
				}
			}

			/// <summary>
			/// Gets the typical times offered to a user; every call returns new values.
			/// </summary>
			public virtual List<Dat.IQualifiedDouble> TypicalValues
			{
				get
				{
					List<Dat.IQualifiedDouble> result = new List<Dat.IQualifiedDouble>(this.typicalValues.Length);
					foreach (double value in this.typicalValues)
					{
						result.Add(this.Qualify(value));
					}
					return result;
				}
			}

			/// <summary>
			/// Qualifies a time with the resolution.
			/// </summary>
			/// <param name="value">The time, in seconds.</param>
			/// <returns>The time rounded to the resolution.</returns>
			internal Dat.IQualifiedDouble Qualify(double value)
			{
				return new Dat.QualifiedDouble(value, int.MaxValue, TimeResolution, new Dat.ValidValidityQualifier());
			}
		}

		/// <summary>
		/// Represents the limits of the pulse period.
		/// </summary>
		public sealed class PeriodTraits : TimeTraits
		{
			/// <summary>
			/// Initializes a new instance of the PeriodTraits class.
			/// </summary>
			/// <param name="minValue">The shortest period, in seconds.</param>
			/// <param name="maxValue">The longest period, in seconds.</param>
			/// <param name="defaultValue">The default period, in seconds.</param>
			/// <param name="typicalValues">The typical periods, in seconds.</param>
			internal PeriodTraits(double minValue, double maxValue, double defaultValue, double[] typicalValues)
				: base(minValue, maxValue, defaultValue, typicalValues)
			{
			}
		}

		/// <summary>
		/// Represents the limits of the pulse width.
		/// </summary>
		public sealed class DurationTraits : TimeTraits
		{
			/// <summary>
			/// Initializes a new instance of the DurationTraits class.
			/// </summary>
			/// <param name="minValue">The shortest width, in seconds.</param>
			/// <param name="maxValue">The longest width, in seconds.</param>
			/// <param name="defaultValue">The default width, in seconds.</param>
			/// <param name="typicalValues">The typical widths, in seconds.</param>
			internal DurationTraits(double minValue, double maxValue, double defaultValue, double[] typicalValues)
				: base(minValue, maxValue, defaultValue, typicalValues)
			{
			}
		}

		/// <summary>
		/// Represents the limits of the pulse delay.
		/// </summary>
		public sealed class PulseDelayTraits : TimeTraits
		{
			/// <summary>
			/// Initializes a new instance of the PulseDelayTraits class.
			/// </summary>
			/// <param name="minValue">The shortest delay, in seconds.</param>
			/// <param name="maxValue">The longest delay, in seconds.</param>
			/// <param name="defaultValue">The default delay, in seconds.</param>
			/// <param name="typicalValues">The typical delays, in seconds.</param>
			internal PulseDelayTraits(double minValue, double maxValue, double defaultValue, double[] typicalValues)
				: base(minValue, maxValue, defaultValue, typicalValues)
			{
			}
		}

		/// <summary>
		/// Represents the limits of the measurement delay; the delay 0 stands for the automatic delay.
		/// </summary>
		public sealed class MeasurementDelayTraits : TimeTraits
		{
			/// <summary>
			/// Initializes a new instance of the MeasurementDelayTraits class.
			/// </summary>
			/// <param name="minValue">The shortest delay, in seconds.</param>
			/// <param name="maxValue">The longest delay, in seconds.</param>
			/// <param name="defaultValue">The default delay, in seconds.</param>
			/// <param name="typicalValues">The typical fixed delays, in seconds.</param>
			internal MeasurementDelayTraits(double minValue, double maxValue, double defaultValue, double[] typicalValues)
				: base(minValue, maxValue, defaultValue, typicalValues)
			{
			}

			/// <summary>
			/// Gets the typical delays offered to a user, the automatic delay first; every call returns new values.
			/// </summary>
			public override List<Dat.IQualifiedDouble> TypicalValues
			{
				get
				{
					List<Dat.IQualifiedDouble> result = base.TypicalValues;
					result.Insert(0, this.CreateAutoMeasurementDelay());
					return result;
				}
			}

			/// <summary>
			/// Creates the value that stands for the automatic measurement delay: 0, shown as "AUTO".
			/// </summary>
			/// <returns>A new value 0 with the alias "AUTO".</returns>
			public Dat.IQualifiedDouble CreateAutoMeasurementDelay()
			{
				return new Dat.QualifiedDoubleWithAlias(0.0, int.MaxValue, TimeResolution, new Dat.ValidValidityQualifier(), "AUTO");
			}
		}

		/// <summary>
		/// Represents the gap limits of a pulse period.
		/// </summary>
		public sealed class DutyCycleTraits
		{
			/// <summary>
			/// The shortest gap.
			/// </summary>
			private readonly double minGapSubthreshold;

			/// <summary>
			/// Initializes a new instance of the DutyCycleTraits class.
			/// </summary>
			/// <param name="minGapSubthreshold">The shortest gap, in seconds.</param>
			internal DutyCycleTraits(double minGapSubthreshold)
			{
				this.minGapSubthreshold = minGapSubthreshold;
			}

			/// <summary>
			/// Gets the shortest time a period keeps after the end of the pulse or of the measurement, in seconds.
			/// </summary>
			public double MinGapSubthreshold
			{
				get
				{
					return this.minGapSubthreshold;
				}
			}
		}
	}
}
