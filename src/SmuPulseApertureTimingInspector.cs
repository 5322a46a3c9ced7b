/*
 * Checks that the high-speed ADC's equivalent aperture time fits the pulse timing of each pulsed
 * SMU channel, throwing on the first channel that does not. The limits come from the pulse-timing
 * traits of the concrete Smu mapped to each channel descriptor in the context configuration. In a
 * multi-channel setup with a zero measurement delay, each channel must allow an automatic
 * measurement delay for its own pulse delay and width. With a non-zero delay, that delay must not
 * exceed each channel's maximum for the aperture and the shared period. A single-channel setup is
 * checked like the automatic case, with a pulse delay of zero.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public static class SmuPulseApertureTimingInspector
	{
		public static void Inspect(ISetupContext context, HsAdcSetup adc, MultiChannelIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(adc);
			Throw.ForNull(pulse);

			SmuIvPulseChannelSetupSequence sequence = pulse.Sequence;
			double period = pulse.Period.Value;
			double measureStartDelay = pulse.MeasurementDelayTime.Value;
			double aperture = adc.EquivalentApertureTime;

			if (measureStartDelay == 0.0) {
				for (int index = 0; index < sequence.Count; index++) {
					SmuPulseChannelSetup unit = sequence[index].Pulse;
					SmuPulseTimingTraits traits = GetConcreteSmu(context, unit.SmuDscr).Traits.PulseTiming;
					AssertConformity(unit.SmuDscr, traits, aperture, unit.DelayTime.Value, unit.Duration.Value);
				}

			} else {
				for (int index = 0; index < sequence.Count; index++) {
					SmuPulseTimingTraits traits = GetConcreteSmu(context, sequence[index].Pulse.SmuDscr).Traits.PulseTiming;
					AssertConformity(traits, measureStartDelay, aperture, period);
				}
			}
		}


		public static void Inspect(ISetupContext context, HsAdcSetup adc, SmuIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(adc);
			Throw.ForNull(pulse);

			SmuPulseSetup unit = pulse.Pulse;
			SmuPulseTimingTraits traits = GetConcreteSmu(context, unit.SmuDscr).Traits.PulseTiming;
			double aperture = adc.EquivalentApertureTime;
			AssertConformity(unit.SmuDscr, traits, aperture, 0, unit.Duration.Value);
		}


		private static void AssertConformity(SmuDescriptor unit, SmuPulseTimingTraits traits, double aperture, double pulseDelay, double duration)
		{
			// A NaN from the traits means no automatic measurement delay could be derived for this
			// delay, width and aperture, so the channel is reported as not adjustable.
			if (double.IsNaN(traits.GetAutoMeasurementDelay(pulseDelay, duration, aperture).Value)) {
				throw new SmuPulseApertureTimingNotAdjustableException(unit.ToString(), pulseDelay, duration, aperture);
			}
		}


		private static void AssertConformity(SmuPulseTimingTraits traits, double delay, double aperture, double period)
		{
			if (delay > traits.GetMaxMeasurementDelay(aperture, period).Value) {
				throw new SmuPulseApertureTimingOutOfRangeException(delay, aperture, period, traits.DutyCycle.MinGapSubthreshold);
			}
		}


		private static Smu GetConcreteSmu(ISetupContext context, SmuDescriptor smuDscr)
		{
			return (Smu)context.Configuration.Map[smuDscr];
		}
	}
}
