using Agilent.B1500.DataModels;
using Intrinsics = Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;
using ServiceInterface = Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// This abstract class represents a SMU measurement data decoder.
	/// </summary>
	public abstract class SmuMonitorDataDecoder : ChannelDataDecoder
	{
		/// <summary>
		/// Protected default constructor
		/// </summary>
		protected SmuMonitorDataDecoder() : base()
		{
		}
		/// <summary>
		/// Creates decoder.
		/// </summary>
		/// <param name="datumDscr"></param>
		protected SmuMonitorDataDecoder(DatumDescriptor datumDscr)
			: base(datumDscr)
		{
		}

		/// <summary>
		/// Decode method
		/// </summary>
		/// <param name="data">data blocks</param>
		/// <returns>decoded qualified value</returns>
		public override IQualifiedDouble Decode(Intrinsics.DataFmtIEEE754 data)
		{
			IQualifiedDouble d;

			try
			{
				// Any failure to convert the raw block becomes a NaN value with an invalid
				// qualifier rather than an exception; the reader treats a NaN as "no data yet".
				d = new QualifiedDouble(data.ToDouble());
			}
			catch
			{
				d = new QualifiedDouble(double.NaN, int.MaxValue, double.NaN, new InvalidValidityQualifier());
			}

			return d;
		}

		/// <summary>
		/// Yields a new instance of qualified double value.
		/// </summary>
		/// <param name="d">monitored data</param>
		/// <param name="validity">validity</param>
		/// <returns>a new instance of qualified double value</returns>
		protected IQualifiedDouble CreateValue(double d, ValidityQualifier validity)
		{
			// The returned value carries the number together with the given validity.
			return new QualifiedDouble(d, int.MaxValue, double.NaN, validity);
		}
	}
}
