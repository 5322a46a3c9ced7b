/*
 * Decodes IEEE 754 channel data into qualified doubles and describes the datum as a time quantity.
 * A value that fails to convert becomes NaN flagged with an invalid qualifier. Timestamps and
 * range bounds share a fixed resolution of 1e-5.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Primitives
{
	/// <summary>
	/// Summary description for SamplingNumberDataDecoder.
	/// </summary>
	public class SamplingNumberDataDecoder: ChannelDataDecoder
	{
        const double resolution = 1e-5;
        readonly double biasHoldTime;
        readonly double interval;

        /// <summary>
        /// The default decoder uses a "Time" datum ranging from 0 to 1, a bias hold time of 0 and
        /// an interval of 1.
        /// </summary>
        public SamplingNumberDataDecoder()
            : this(CreateDatum("Time", 0, 1.0), 0, 1.0)
		{            
		}

        public SamplingNumberDataDecoder(DatumDescriptor datumDscr, double biasHoldTime, double interval)
            : base(datumDscr)
        {
            this.biasHoldTime = biasHoldTime;
            this.interval = interval;
        }

        /// <summary>
        /// The catch takes any exception from the conversion and returns NaN with an invalid
        /// qualifier instead of throwing.
        /// </summary>
        public override IQualifiedDouble Decode(DataFmtIEEE754 data)
        {
            try
            {
                double val = data.ToDouble();
                return new QualifiedDouble(val);
            }
            catch
            {
                return new QualifiedDouble(double.NaN, int.MaxValue, double.NaN, new InvalidValidityQualifier());
            }
        }

        /// <summary>
        /// The sampling index counts from 1: a hold time of 0.5 s, an interval of 0.1 s and index 3
        /// give 0.5 + 0.1 × 2 = 0.7 s.
        /// </summary>
        private IQualifiedDouble CreateTimeStamp(ulong samplingIndex)
        {
            double val = biasHoldTime + interval * (samplingIndex - 1);
            return new QualifiedDouble(val, int.MaxValue, resolution, new ValidValidityQualifier());
        }

        public static DatumDescriptor CreateDatum(string name, double minimum, double maximum) 
		{
			// Both bounds carry the same fixed resolution and a valid qualifier.
			QualifiedDoubleRange range = new QualifiedDoubleRange(
				new QualifiedDouble(minimum, int.MaxValue, resolution, new ValidValidityQualifier()),
				new QualifiedDouble(maximum, int.MaxValue, resolution, new ValidValidityQualifier()));
			return new DatumDescriptor(name, null, PhysicalUnit.Time, range);
		}
	}
}
