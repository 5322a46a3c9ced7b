/*
 * Checks, on HP SMU traits, which voltage or current range a ranging choice and a value resolve
 * to, that sweep modes round-trip through their integer codes, and where each ranging sits in a
 * traits object's ranging lists. Each test builds its own traits, so no state passes between
 * tests.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives;
using Xunit;

namespace Tests
{
	/// <summary>
	/// L3b: the rules the sweep and pulse setups rest on: range resolution, sweep mode codes and the
	/// ranging sets.
	/// </summary>
	public class RangingTests
	{
		[Fact]
		public void RangeResolutionPicksTheSmallestRangeThatHoldsTheValue()
		{
			SmuTraits traits = new HpSmuTraits();
			// Auto ranging goes by magnitude. −2.1 V fits Vs2Vb1 and 2.2 V needs Vs20Vb1, so the
			// sign is ignored. 211 V fits no range and throws ArgumentOutOfRangeException.
			Assert.Same(SmuVsRange.Vs2Vb1, traits.GetVsRange(SmuVsRanging.VsAuto, -2.1));
			Assert.Same(SmuVsRange.Vs20Vb1, traits.GetVsRange(SmuVsRanging.VsAuto, 2.2));
			// A limited-auto ranging sets a floor: 0.1 V would fit a smaller range but still
			// resolves to the 20 V one.
			Assert.Same(SmuVsRange.Vs20Vb1, traits.GetVsRange(SmuVsRanging.Vs20VLimitedAuto, 0.1));
			Assert.Throws<ArgumentOutOfRangeException>(() => traits.GetVsRange(SmuVsRanging.VsAuto, 211));

			Assert.Equal(1.05e-6, traits.GetIsRange(SmuIsRanging.IsAuto, 1e-6).AbsMaxValue);
			// The same floor holds for current. A 1e-6 A value gives a range topping at 1.05e-6
			// under plain auto, but 1.05e-3 under 1 mA limited auto.
			Assert.Equal(1.05e-3, traits.GetIsRange(SmuIsRanging.Is1mALimitedAuto, 1e-6).AbsMaxValue);
			Assert.Throws<ArgumentOutOfRangeException>(() => traits.GetIsRange(SmuIsRanging.IsAuto, 3.1));
			// The DC resolver refuses the 10 A limited ranging outright with ArgumentException.
			// The pulsed resolver, on plain auto, places 5 A in a range topping at 10.5.
			Assert.Throws<ArgumentException>(() => traits.GetIsRange(SmuIsRanging.Is10ALimitedAuto, 5));
			Assert.Equal(10.5, traits.GetPulsedIsRange(SmuIsRanging.IsAuto, 5).AbsMaxValue);
		}

		[Fact]
		public void SweepModesDecodeFromTheirCodes()
		{
			// Each code from 1 to 4 decodes to a mode reporting that same code. Code 0 is outside
			// the table and throws.
			for (int code = 1; code <= 4; code++)
			{
				Assert.Equal(code, SweepMode.Decode(code).Code);
			}
			SweepMode mode = SweepMode.Decode(LinearSweepMode.Double.Code);
			Assert.IsAssignableFrom<LinearSweepMode>(mode);
			Assert.Same(SweepMode.DoubleLocus, mode.Locus);
			// A double locus retraces the sweep, so its sample-count coefficient is 2. The log
			// single mode decodes to the very instance it came from.
			Assert.Equal(2, mode.SampleCountCoeff);
			Assert.Same(LogSweepMode.Single, SweepMode.Decode(LogSweepMode.Single.Code));
			Assert.Throws<ArgumentOutOfRangeException>(() => SweepMode.Decode(0));
		}

		[Fact]
		public void RangingSetsFindTheirMembers()
		{
			SmuTraits traits = new HpSmuTraits();
			Assert.Equal(2, traits.VsRangings.IndexOf(SmuVsRanging.Vs2VLimitedAuto));
			Assert.Same(SmuVsRanging.Vs20VLimitedAuto, DescriptorFinder.Find("20V LIMITED AUTO", traits.VsRangings));
			// The HP DC current list lacks both the 10 A and the 10 nA limited rangings. 10 A
			// limited is the last entry of the pulsed list, and 10 nA limited sits at index 1 of
			// the 2910 list.
			Assert.Equal(-1, traits.IsRangings.IndexOf(SmuIsRanging.Is10ALimitedAuto));
			Assert.Equal(traits.PulsedIsRangings.Count - 1, traits.PulsedIsRangings.IndexOf(SmuIsRanging.Is10ALimitedAuto));
			Assert.Equal(-1, traits.IsRangings.IndexOf(SmuIsRanging.Is10nALimitedAuto));
			Assert.Equal(1, new Hp2910SmuTraits().IsRangings.IndexOf(SmuIsRanging.Is10nALimitedAuto));
		}
	}
}
