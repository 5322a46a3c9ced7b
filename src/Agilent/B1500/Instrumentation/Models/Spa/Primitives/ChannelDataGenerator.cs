using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	/// <summary>
	/// Generates the values of one datum (data column) as the instrument would deliver them, so that
	/// the data display can be prepared without a measurement.
	/// </summary>
	public abstract class ChannelDataGenerator
	{
		#region Nested types
		/// <summary>
		/// Queries an index, e.g. the ordinal number of the sample at which a step bias changes to
		/// its peak value.
		/// </summary>
		/// <returns>The index.</returns>
		public delegate int IndexQuery();
		#endregion

		#region Field storages
		/// <summary>
		/// The validity of the values a generator creates: generated values are always valid.
		/// </summary>
		protected static readonly ValidityQualifier NormalState = new ValidValidityQualifier();

		private readonly DatumDescriptor datumDscr;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the ChannelDataGenerator class.
		/// </summary>
		/// <param name="datumDscr">The datum whose values are generated.</param>
		/// <exception cref="ArgumentNullException">datumDscr is null.</exception>
		protected ChannelDataGenerator(DatumDescriptor datumDscr)
		{
			if (datumDscr == null)
			{
				throw new ArgumentNullException("datumDscr");
			}
			this.datumDscr = datumDscr;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the datum whose values are generated.
		/// </summary>
		public DatumDescriptor DatumDscr
		{
			get
			{
				return this.datumDscr;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Generates the next value of the datum.
		/// </summary>
		/// <returns>The next value.</returns>
		public abstract IQualifiedDouble Generate();
		#endregion
	}
}
