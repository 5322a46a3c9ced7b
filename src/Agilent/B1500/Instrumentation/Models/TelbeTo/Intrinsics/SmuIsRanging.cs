using Dat = Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.TelbeTo.Intrinsics
{
	/// <summary>
	/// Represents a current source ranging of an SMU: how the source range is chosen for a source value.
	/// </summary>
	/// <remarks>
	/// <see cref="IsAuto"/> (a <see cref="SmuIsAutoRanging"/>) picks the smallest range that holds the value;
	/// a limited automatic ranging such as <see cref="Is1uALimitedAuto"/> picks the smallest range that holds
	/// the value and is not below its own range. The traits of an SMU (<c>SmuTraits.GetIsRange</c>) resolve a
	/// ranging and a value into an <see cref="SmuIsRange"/>.
	/// <see cref="IntegralValue"/> is the ranging's code: 0 for automatic ranging, else a number growing by one
	/// from range to range (12 for 10 nA, 13 for 100 nA ... 20 for 1 A, then 21 for 1.5 A, 22 for 3 A and 23
	/// for 10 A). The measurement ranging fixed on the same range has the negated code (see
	/// <see cref="SmuImRanging"/>).
	/// Every ranging is a singleton and compares by reference.
	/// </remarks>
	/// <threadsafety static="true" instance="true"/>
	public class SmuIsRanging : Dat.Descriptor
	{
		/// <summary>
		/// Represents full automatic ranging.
		/// </summary>
		public static readonly SmuIsRanging IsAuto = new SmuIsAutoRanging("AUTO", 0);
		/// <summary>
		/// Represents automatic ranging from the 10 nA range up.
		/// </summary>
		public static readonly SmuIsRanging Is10nALimitedAuto = new SmuIsRanging("10nA LIMITED AUTO", 12);
		/// <summary>
		/// Represents automatic ranging from the 100 nA range up.
		/// </summary>
		public static readonly SmuIsRanging Is100nALimitedAuto = new SmuIsRanging("100nA LIMITED AUTO", 13);
		/// <summary>
		/// Represents automatic ranging from the 1 uA range up.
		/// </summary>
		public static readonly SmuIsRanging Is1uALimitedAuto = new SmuIsRanging("1uA LIMITED AUTO", 14);
		/// <summary>
		/// Represents automatic ranging from the 10 uA range up.
		/// </summary>
		public static readonly SmuIsRanging Is10uALimitedAuto = new SmuIsRanging("10uA LIMITED AUTO", 15);
		/// <summary>
		/// Represents automatic ranging from the 100 uA range up.
		/// </summary>
		public static readonly SmuIsRanging Is100uALimitedAuto = new SmuIsRanging("100uA LIMITED AUTO", 16);
		/// <summary>
		/// Represents automatic ranging from the 1 mA range up.
		/// </summary>
		public static readonly SmuIsRanging Is1mALimitedAuto = new SmuIsRanging("1mA LIMITED AUTO", 17);
		/// <summary>
		/// Represents automatic ranging from the 10 mA range up.
		/// </summary>
		public static readonly SmuIsRanging Is10mALimitedAuto = new SmuIsRanging("10mA LIMITED AUTO", 18);
		/// <summary>
		/// Represents automatic ranging from the 100 mA range up.
		/// </summary>
		public static readonly SmuIsRanging Is100mALimitedAuto = new SmuIsRanging("100mA LIMITED AUTO", 19);
		/// <summary>
		/// Represents automatic ranging from the 1 A range up.
		/// </summary>
		public static readonly SmuIsRanging Is1ALimitedAuto = new SmuIsRanging("1A LIMITED AUTO", 20);
		/// <summary>
		/// Represents automatic ranging from the 1.5 A range up.
		/// </summary>
		public static readonly SmuIsRanging Is1_5ALimitedAuto = new SmuIsRanging("1.5A LIMITED AUTO", 21);
		/// <summary>
		/// Represents automatic ranging from the 3 A range up.
		/// </summary>
		public static readonly SmuIsRanging Is3ALimitedAuto = new SmuIsRanging("3A LIMITED AUTO", 22);
		/// <summary>
		/// Represents automatic ranging from the 10 A range up (pulsed output only).
		/// </summary>
		public static readonly SmuIsRanging Is10ALimitedAuto = new SmuIsRanging("10A LIMITED AUTO", 23);

		/// <summary>
		/// The code of the ranging.
		/// </summary>
		private readonly int integralValue;

		/// <summary>
		/// Initializes a new instance of the SmuIsRanging class.
		/// </summary>
		/// <param name="name">The name of the ranging.</param>
		/// <param name="integralValue">The code of the ranging.</param>
		internal SmuIsRanging(string name, int integralValue)
			: base(name)
		{
			this.integralValue = integralValue;
		}

		/// <summary>
		/// Gets the code of the ranging: 0 for automatic ranging, else a number that grows with the lowest range.
		/// </summary>
		public int IntegralValue
		{
			get
			{
				return this.integralValue;
			}
		}
	}
}
