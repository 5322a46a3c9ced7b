/*
 * Decodes sweep time-stamp data words into plain doubles and builds the time datum descriptor that
 * describes them. The default constructor uses a descriptor named Time with a range from 0.0 to
 * 1.0.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	public class SweepTimeStampDecoder : ChannelDataDecoder
	{
		/// <summary>
		/// This resolution is stored in both range endpoints of every descriptor that CreateDatum
		/// builds.
		/// </summary>
		const double resolution = 0.0001;

		public SweepTimeStampDecoder(): this(CreateDatum("Time", 0.0, 1.0))
		{
		}

		public SweepTimeStampDecoder(DatumDescriptor datumDscr): base(datumDscr)
		{
		}

		public override IQualifiedDouble Decode(DataFmtIEEE754 data)
		{
			try{
				return new QualifiedDouble(data.ToDouble());
			}
			catch{
				// Any exception from the conversion is caught and turned into a NaN value marked
				// with an invalid validity qualifier, so Decode never throws.
				return new QualifiedDouble(double.NaN, int.MaxValue, double.NaN, new InvalidValidityQualifier());
			}
		}

		/// <summary> 時間情報データ記述子を生成する
		/// </summary>
		public static DatumDescriptor CreateDatum(string name, double minimum, double maximum)
		{	
			QualifiedDoubleRange range = new QualifiedDoubleRange(
				new QualifiedDouble(minimum, int.MaxValue, resolution, new ValidValidityQualifier()), 
				new QualifiedDouble(maximum, int.MaxValue, resolution, new ValidValidityQualifier())
			);
			// The descriptor carries no second name argument and always uses the time unit.
			return new DatumDescriptor(name, null, PhysicalUnit.Time, range);
		}
	}
}
