using System;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Limits of a sweep measurement shared by the staircase, list and multi-channel sweeps.
	/// </summary>
	public static class IvSweepMeasurementTraits
	{
		/// <summary>
		/// The largest number of points one sweep measurement may return: the size of the
		/// instrument's trace buffer and the largest trigger count.
		/// </summary>
		private const int MaxTotalCount = 100000;

		/// <summary>
		/// Checks that the total number of points of a sweep, the primary sample count times the
		/// secondary step count, is at least 1 and at most 100000.
		/// </summary>
		/// <param name="sampleCount">The number of samples of the primary sweep.</param>
		/// <param name="count">The number of steps of the secondary sweep, 1 when it is off.</param>
		/// <exception cref="ArgumentOutOfRangeException">The total is out of range.</exception>
		public static void AssertInRange(int sampleCount, int count)
		{
			long total = (long)sampleCount * count;
			if (sampleCount < 1 || count < 1 || total > MaxTotalCount)
			{
				throw new ArgumentOutOfRangeException(
					"count", total, "The number of sweep points must be from 1 to " + MaxTotalCount + ".");
			}
		}
	}
}
