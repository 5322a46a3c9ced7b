using Dat = Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a voltage measurement ranging of an SMU: a ranging mode together with a range boundary.
	/// </summary>
	/// <remarks>
	/// <see cref="VmAuto"/> is full automatic ranging (mode <see cref="SmuRanging.Mode.Auto"/>, boundary
	/// <see cref="SmuRanging.VBoundary.None"/>); a limited automatic ranging such as <see cref="Vm2VLimitedAuto"/>
	/// ranges automatically but not below its boundary; a fixed ranging (an <see cref="SmuVmFixedRanging"/>)
	/// stays on its boundary range. <see cref="BoundaryValue"/> is the boundary range in volts, the value
	/// the range commands send.
	/// <see cref="IntegralValue"/> is the ranging's code: 0 for automatic ranging, the code of the source
	/// ranging of the same range (see <see cref="SmuVsRanging"/>) for a limited automatic ranging, and that code
	/// negated for a fixed ranging, so a fixed measurement ranging and the source ranging of its range sum
	/// to zero.
	/// Every ranging is a singleton and compares by reference.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class SmuVmRanging : Dat.Descriptor, ISmuVmRanging
	{
		/// <summary>
		/// Represents full automatic ranging.
		/// </summary>
		public static readonly SmuVmRanging VmAuto = new SmuVmRanging("AUTO", 0, SmuRanging.Mode.Auto, SmuRanging.VBoundary.None, double.NaN);
		/// <summary>
		/// Represents automatic ranging from the 200 mV range up.
		/// </summary>
		public static readonly SmuVmRanging Vm200mVLimitedAuto = new SmuVmRanging("200mV LIMITED AUTO", 2, SmuRanging.Mode.LimitedAuto, SmuRanging.VBoundary.V200mV, 0.2);
		/// <summary>
		/// Represents automatic ranging from the 2 V range up.
		/// </summary>
		public static readonly SmuVmRanging Vm2VLimitedAuto = new SmuVmRanging("2V LIMITED AUTO", 20, SmuRanging.Mode.LimitedAuto, SmuRanging.VBoundary.V2V, 2);
		/// <summary>
		/// Represents automatic ranging from the 20 V range up.
		/// </summary>
		public static readonly SmuVmRanging Vm20VLimitedAuto = new SmuVmRanging("20V LIMITED AUTO", 200, SmuRanging.Mode.LimitedAuto, SmuRanging.VBoundary.V20V, 20);
		/// <summary>
		/// Represents automatic ranging from the 200 V range up.
		/// </summary>
		public static readonly SmuVmRanging Vm200VLimitedAuto = new SmuVmRanging("200V LIMITED AUTO", 2000, SmuRanging.Mode.LimitedAuto, SmuRanging.VBoundary.V200V, 200);
		/// <summary>
		/// Represents fixed ranging on the 200 mV range.
		/// </summary>
		public static readonly SmuVmRanging Vm200mVFixed = new SmuVmFixedRanging("200mV FIXED", -2, SmuRanging.VBoundary.V200mV, 0.2);
		/// <summary>
		/// Represents fixed ranging on the 2 V range.
		/// </summary>
		public static readonly SmuVmRanging Vm2VFixed = new SmuVmFixedRanging("2V FIXED", -20, SmuRanging.VBoundary.V2V, 2);
		/// <summary>
		/// Represents fixed ranging on the 20 V range.
		/// </summary>
		public static readonly SmuVmRanging Vm20VFixed = new SmuVmFixedRanging("20V FIXED", -200, SmuRanging.VBoundary.V20V, 20);
		/// <summary>
		/// Represents fixed ranging on the 200 V range.
		/// </summary>
		public static readonly SmuVmRanging Vm200VFixed = new SmuVmFixedRanging("200V FIXED", -2000, SmuRanging.VBoundary.V200V, 200);
		/// <summary>
		/// Represents the set of all the voltage measurement rangings; an SMU offers a subset of it.
		/// </summary>
		public static readonly SmuVmRangingSet Set = new SmuVmRangingSet(
			VmAuto,
			Vm200mVLimitedAuto,
			Vm2VLimitedAuto,
			Vm20VLimitedAuto,
			Vm200VLimitedAuto,
			Vm200mVFixed,
			Vm2VFixed,
			Vm20VFixed,
			Vm200VFixed);

		/// <summary>
		/// The code of the ranging.
		/// </summary>
		private readonly int integralValue;
		/// <summary>
		/// The ranging mode, one of <see cref="SmuRanging.Mode.Set"/>.
		/// </summary>
		private readonly Dat.IDescriptor mode;
		/// <summary>
		/// The range boundary, one of <see cref="SmuRanging.VBoundary.Set"/>.
		/// </summary>
		private readonly Dat.IDescriptor boundary;
		/// <summary>
		/// The boundary range in volts; NaN without a boundary.
		/// </summary>
		private readonly double boundaryValue;

		/// <summary>
		/// Initializes a new instance of the SmuVmRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging.</param>
		/// <param name="mode">The ranging mode.</param>
		/// <param name="boundary">The range boundary.</param>
		/// <param name="boundaryValue">The boundary range in volts; NaN without a boundary.</param>
		internal SmuVmRanging(string name, int integralValue, Dat.IDescriptor mode, Dat.IDescriptor boundary, double boundaryValue)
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
		/// Gets the range boundary, one of <see cref="SmuRanging.VBoundary.Set"/>; <see cref="SmuRanging.VBoundary.None"/>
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
		/// Gets the boundary range in volts: the lowest range of limited automatic ranging or the range of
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
