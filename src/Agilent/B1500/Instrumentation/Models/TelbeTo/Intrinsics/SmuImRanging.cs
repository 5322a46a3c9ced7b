using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a current measurement ranging of an SMU: a ranging mode together with a range boundary.
	/// </summary>
	/// <remarks>
	/// <see cref="ImAuto"/> is full automatic ranging (mode <see cref="SmuRanging.Mode.Auto"/>, boundary
	/// <see cref="SmuRanging.IBoundary.None"/>); a limited automatic ranging such as <see cref="Im1uALimitedAuto"/>
	/// ranges automatically but not below its boundary; a fixed ranging (an <see cref="SmuImFixedRanging"/>)
	/// stays on its boundary range. <see cref="BoundaryValue"/> is the boundary range in amperes, the value
	/// the range commands send.
	/// <see cref="IntegralValue"/> is the ranging's code: 0 for automatic ranging, the code of the source
	/// ranging of the same range (see <see cref="SmuIsRanging"/>) for a limited automatic ranging, and that code
	/// negated for a fixed ranging, so a fixed measurement ranging and the source ranging of its range sum
	/// to zero.
	/// Every ranging is a singleton and compares by reference.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class SmuImRanging : Dat.Descriptor, ISmuImRanging
	{
		/// <summary>
		/// Represents full automatic ranging.
		/// </summary>
		public static readonly SmuImRanging ImAuto = new SmuImRanging("AUTO", 0, SmuRanging.Mode.Auto, SmuRanging.IBoundary.None, double.NaN);
		/// <summary>
		/// Represents automatic ranging from the 10 nA range up.
		/// </summary>
		public static readonly SmuImRanging Im10nALimitedAuto = new SmuImRanging("10nA LIMITED AUTO", 12, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I10nA, 10e-9);
		/// <summary>
		/// Represents automatic ranging from the 100 nA range up.
		/// </summary>
		public static readonly SmuImRanging Im100nALimitedAuto = new SmuImRanging("100nA LIMITED AUTO", 13, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I100nA, 100e-9);
		/// <summary>
		/// Represents automatic ranging from the 1 uA range up.
		/// </summary>
		public static readonly SmuImRanging Im1uALimitedAuto = new SmuImRanging("1uA LIMITED AUTO", 14, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I1uA, 1e-6);
		/// <summary>
		/// Represents automatic ranging from the 10 uA range up.
		/// </summary>
		public static readonly SmuImRanging Im10uALimitedAuto = new SmuImRanging("10uA LIMITED AUTO", 15, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I10uA, 10e-6);
		/// <summary>
		/// Represents automatic ranging from the 100 uA range up.
		/// </summary>
		public static readonly SmuImRanging Im100uALimitedAuto = new SmuImRanging("100uA LIMITED AUTO", 16, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I100uA, 100e-6);
		/// <summary>
		/// Represents automatic ranging from the 1 mA range up.
		/// </summary>
		public static readonly SmuImRanging Im1mALimitedAuto = new SmuImRanging("1mA LIMITED AUTO", 17, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I1mA, 1e-3);
		/// <summary>
		/// Represents automatic ranging from the 10 mA range up.
		/// </summary>
		public static readonly SmuImRanging Im10mALimitedAuto = new SmuImRanging("10mA LIMITED AUTO", 18, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I10mA, 10e-3);
		/// <summary>
		/// Represents automatic ranging from the 100 mA range up.
		/// </summary>
		public static readonly SmuImRanging Im100mALimitedAuto = new SmuImRanging("100mA LIMITED AUTO", 19, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I100mA, 100e-3);
		/// <summary>
		/// Represents automatic ranging from the 1 A range up.
		/// </summary>
		public static readonly SmuImRanging Im1ALimitedAuto = new SmuImRanging("1A LIMITED AUTO", 20, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I1A, 1);
		/// <summary>
		/// Represents automatic ranging from the 1.5 A range up.
		/// </summary>
		public static readonly SmuImRanging Im1_5ALimitedAuto = new SmuImRanging("1.5A LIMITED AUTO", 21, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I1_5A, 1.5);
		/// <summary>
		/// Represents automatic ranging from the 3 A range up.
		/// </summary>
		public static readonly SmuImRanging Im3ALimitedAuto = new SmuImRanging("3A LIMITED AUTO", 22, SmuRanging.Mode.LimitedAuto, SmuRanging.IBoundary.I3A, 3);
		/// <summary>
		/// Represents fixed ranging on the 10 nA range.
		/// </summary>
		public static readonly SmuImRanging Im10nAFixed = new SmuImFixedRanging("10nA FIXED", -12, SmuRanging.IBoundary.I10nA, 10e-9);
		/// <summary>
		/// Represents fixed ranging on the 100 nA range.
		/// </summary>
		public static readonly SmuImRanging Im100nAFixed = new SmuImFixedRanging("100nA FIXED", -13, SmuRanging.IBoundary.I100nA, 100e-9);
		/// <summary>
		/// Represents fixed ranging on the 1 uA range.
		/// </summary>
		public static readonly SmuImRanging Im1uAFixed = new SmuImFixedRanging("1uA FIXED", -14, SmuRanging.IBoundary.I1uA, 1e-6);
		/// <summary>
		/// Represents fixed ranging on the 10 uA range.
		/// </summary>
		public static readonly SmuImRanging Im10uAFixed = new SmuImFixedRanging("10uA FIXED", -15, SmuRanging.IBoundary.I10uA, 10e-6);
		/// <summary>
		/// Represents fixed ranging on the 100 uA range.
		/// </summary>
		public static readonly SmuImRanging Im100uAFixed = new SmuImFixedRanging("100uA FIXED", -16, SmuRanging.IBoundary.I100uA, 100e-6);
		/// <summary>
		/// Represents fixed ranging on the 1 mA range.
		/// </summary>
		public static readonly SmuImRanging Im1mAFixed = new SmuImFixedRanging("1mA FIXED", -17, SmuRanging.IBoundary.I1mA, 1e-3);
		/// <summary>
		/// Represents fixed ranging on the 10 mA range.
		/// </summary>
		public static readonly SmuImRanging Im10mAFixed = new SmuImFixedRanging("10mA FIXED", -18, SmuRanging.IBoundary.I10mA, 10e-3);
		/// <summary>
		/// Represents fixed ranging on the 100 mA range.
		/// </summary>
		public static readonly SmuImRanging Im100mAFixed = new SmuImFixedRanging("100mA FIXED", -19, SmuRanging.IBoundary.I100mA, 100e-3);
		/// <summary>
		/// Represents fixed ranging on the 1 A range.
		/// </summary>
		public static readonly SmuImRanging Im1AFixed = new SmuImFixedRanging("1A FIXED", -20, SmuRanging.IBoundary.I1A, 1);
		/// <summary>
		/// Represents fixed ranging on the 1.5 A range.
		/// </summary>
		public static readonly SmuImRanging Im1_5AFixed = new SmuImFixedRanging("1.5A FIXED", -21, SmuRanging.IBoundary.I1_5A, 1.5);
		/// <summary>
		/// Represents fixed ranging on the 3 A range.
		/// </summary>
		public static readonly SmuImRanging Im3AFixed = new SmuImFixedRanging("3A FIXED", -22, SmuRanging.IBoundary.I3A, 3);
		/// <summary>
		/// Represents the set of all the current measurement rangings; an SMU offers a subset of it.
		/// </summary>
		public static readonly SmuImRangingSet Set = new SmuImRangingSet(
			ImAuto,
			Im10nALimitedAuto,
			Im100nALimitedAuto,
			Im1uALimitedAuto,
			Im10uALimitedAuto,
			Im100uALimitedAuto,
			Im1mALimitedAuto,
			Im10mALimitedAuto,
			Im100mALimitedAuto,
			Im1ALimitedAuto,
			Im1_5ALimitedAuto,
			Im3ALimitedAuto,
			Im10nAFixed,
			Im100nAFixed,
			Im1uAFixed,
			Im10uAFixed,
			Im100uAFixed,
			Im1mAFixed,
			Im10mAFixed,
			Im100mAFixed,
			Im1AFixed,
			Im1_5AFixed,
			Im3AFixed);

		/// <summary>
		/// The code of the ranging.
		/// </summary>
		private readonly int integralValue;
		/// <summary>
		/// The ranging mode, one of <see cref="SmuRanging.Mode.Set"/>.
		/// </summary>
		private readonly Dat.IDescriptor mode;
		/// <summary>
		/// The range boundary, one of <see cref="SmuRanging.IBoundary.Set"/>.
		/// </summary>
		private readonly Dat.IDescriptor boundary;
		/// <summary>
		/// The boundary range in amperes; NaN without a boundary.
		/// </summary>
		private readonly double boundaryValue;

		/// <summary>
		/// Initializes a new instance of the SmuImRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging.</param>
		/// <param name="mode">The ranging mode.</param>
		/// <param name="boundary">The range boundary.</param>
		/// <param name="boundaryValue">The boundary range in amperes; NaN without a boundary.</param>
		internal SmuImRanging(string name, int integralValue, Dat.IDescriptor mode, Dat.IDescriptor boundary, double boundaryValue)
			: base(name)
		{
			this.integralValue = integralValue;
			this.mode = mode;
			this.boundary = boundary;
			this.boundaryValue = boundaryValue;
		}

		/// <summary>
		/// Gets the code of the ranging: 0 for automatic ranging, positive for limited automatic ranging,
		/// negative for fixed ranging.
		/// </summary>
		public int IntegralValue
		{
			get
			{
				return this.integralValue;
			}
		}

		/// <summary>
		/// Gets the ranging mode, one of <see cref="SmuRanging.Mode.Set"/>.
		/// </summary>
		public Dat.IDescriptor Mode
		{
			get
			{
				return this.mode;
			}
		}

		/// <summary>
		/// Gets the range boundary, one of <see cref="SmuRanging.IBoundary.Set"/>; <see cref="SmuRanging.IBoundary.None"/>
		/// for full automatic ranging.
		/// </summary>
		public Dat.IDescriptor Boundary
		{
			get
			{
				return this.boundary;
			}
		}

		/// <summary>
		/// Gets the boundary range in amperes: the lowest range of limited automatic ranging or the range of
		/// fixed ranging; NaN for full automatic ranging.
		/// </summary>
		public double BoundaryValue
		{
			get
			{
				return this.boundaryValue;
			}
		}
	}
}
