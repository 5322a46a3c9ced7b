using Agilent.B1500.DataModels;
using ChannelDataGenerator = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ChannelDataGenerator;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// A specialized version of the ChannelDataGenerator to create Smu source data types, simulating the real DCSU.
	/// </summary>
	public abstract class SmuSourceDataGenerator : ChannelDataGenerator
	{
		/// <summary>
		/// A class defining method to represent indexing method on datum step sweeping.
		/// </summary>
		/// <param name="index">The index stored in the class <see cref="Indexer" /> in subclasses.</param>
		/// <param name="count">The maximum number of iteration of the index <paramref name="index" />.</param>
		/// <returns>A value to use in a method indexing.</returns>
		protected delegate int IndexingMethod (int index, int count);
		/// <summary>
		/// A class defining method to represent normalized sweeping method on datum step sweeping.
		/// </summary>
		/// <param name="start">The start value of the sweep; less than <em>stop</em>.</param>
		/// <param name="stop">The stop value of the sweep; greater than <em>start</em>.</param>
		/// <param name="count">The numer of steps of the sweep; greater than 1.</param>
		/// <param name="index">The index to the sweep; between 0 and count - 1.</param>
		/// <returns>A value after resampling.</returns>
		protected delegate double SamplingMethod (double start, double stop, int count, int index);

		/// <summary>
		/// The SMU's traits.
		/// </summary>
		protected readonly SmuTraits traits;

		/// <summary>
		/// Initializes a new instance of the SmuSourceDataGenerator class.
		/// </summary>
		/// <param name="datumDscr">The datum to simulate.</param>
		/// <param name="traits">The traits to use in this implementation.</param>
		public SmuSourceDataGenerator (DatumDescriptor datumDscr, SmuTraits traits)
			: base (datumDscr)
		{
			this.traits = Verify.NotNull (traits);
		}

		/// <summary>
		/// Wraps the index around the count.
		/// </summary>
		protected static int CirculateIndex (int index, int count)
		{
			// Example with count 3: index 0,1,2,3,4 gives 0,1,2,0,1. A zero count throws
			// DivideByZeroException, and a negative index gives a negative result.
			return index % count;
		}

		/// <summary>
		/// Runs the index forward and back over the count.
		/// </summary>
		protected static int OscillateIndex (int index, int count)
		{
			// Example with count 3: indexes 0..5 give 0,1,2,2,1,0, so each end value is repeated
			// at the turn.
			int circular = index % count;
			int triangular = index % (2 * count);

			// The two remainders differ only on the return half of each 2*count cycle, where the
			// index is mirrored.
			if (circular != triangular)
				return (count - 1) - circular;

			return circular;
		}
	}
}
