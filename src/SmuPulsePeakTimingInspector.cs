/*
 * Checks that each channel's pulse delay in a multi-channel pulse setup lies within the maximum
 * its concrete Smu allows for that channel's pulse width and the shared period, throwing on the
 * first channel that exceeds it. The limit comes from the pulse-timing traits of the Smu mapped to
 * the channel's descriptor in the context configuration.
 */
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public static class SmuPulsePeakTimingInspector
	{
		public static void Inspect(ISetupContext context, MultiChannelIvPulseSetup pulse)
		{
			Throw.ForNull(context);
			Throw.ForNull(pulse);

			double period = pulse.Period.Value;
			SmuIvPulseChannelSetupSequence sequence = pulse.Sequence;
			for (int index = 0; index < sequence.Count; index++) {
				SmuPulseChannelSetup unit = sequence[index].Pulse;
                double delay = unit.DelayTime.Value;
                double duration = unit.Duration.Value;
				AssertConformity(context, unit.SmuDscr, delay, duration, period);
			}
		}


		private static void AssertConformity(ISetupContext context, SmuDescriptor unit, double delay, double duration, double period)
		{
			SmuPulseTimingTraits traits = GetConcreteSmu(context, unit).Traits.PulseTiming;
			double maxDelay;
			// The maximum is also handed back through maxDelay, so the exception can report it
			// together with the delay, width and period.
			if (delay > traits.GetMaxPulseDelay(duration, period, out maxDelay).Value) {
				throw new SmuPulsePeakTimingOutOfRangeException(unit.ToString(), delay, duration, maxDelay, period);
			}
		}


		private static Smu GetConcreteSmu(ISetupContext context, SmuDescriptor smuDscr)
		{
			return (Smu)context.Configuration.Map[smuDscr];
		}
	}
}
