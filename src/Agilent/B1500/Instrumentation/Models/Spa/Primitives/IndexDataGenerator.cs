using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Generates the index datum of a measurement: the number of each measured point, from the
	/// minimum to the maximum of the datum's range (see <see cref="CreateDatum" />).
	/// </summary>
	public class IndexDataGenerator : ChannelDataGenerator
	{
		#region Field storages
		private readonly int minimum;
		private readonly int count;
		private int index;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the IndexDataGenerator class.
		/// </summary>
		/// <param name="datumDscr">The index datum, see <see cref="CreateDatum" />.</param>
		/// <exception cref="System.ArgumentNullException">datumDscr is null.</exception>
		public IndexDataGenerator(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
			// A datum without a range counts up from 1 without end.
			IQualifiedDoubleRange range = datumDscr.Range;
			this.minimum = (range == null) ? 1 : (int)range.MinValue.Value;
			this.count = (range == null) ? int.MaxValue : (int)range.MaxValue.Value - this.minimum + 1;
			this.index = 0;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Creates the descriptor of an index datum.
		/// </summary>
		/// <param name="name">The name of the datum.</param>
		/// <param name="minimum">The first index.</param>
		/// <param name="maximum">The last index.</param>
		/// <returns>A dimensionless datum of integral values from minimum to maximum.</returns>
		public static DatumDescriptor CreateDatum(string name, int minimum, int maximum)
		{
			QualifiedDoubleRange range = new QualifiedDoubleRange(
				new IntegralQualifiedDouble(minimum),
				new IntegralQualifiedDouble(maximum));
			return new DatumDescriptor(name, null, PhysicalUnit.None, range);
		}

		/// <summary>
		/// Generates the next index: the minimum on the first call, then one more on each call,
		/// starting again at the minimum after the maximum (e.g. 1, 2, 3, 1 for the range 1 to 3).
		/// </summary>
		/// <returns>The index as an integral value.</returns>
		public override IQualifiedDouble Generate()
		{
			int value = this.minimum + this.index;
			this.index = (this.count > 0) ? (this.index + 1) % this.count : 0;
			return new IntegralQualifiedDouble(value);
		}
		#endregion
	}
}
